/*
 * Builds banner entries for a FLUX list. BannerItemData carries a label built from its group and
 * item indices, plus an image resource URL. BannerItem is a component that holds a vertical Layout
 * wrapping a pressable ImageBox. Its ResourceUrl reads and writes the image's URL directly. On
 * layout updates it hands its unit size down to the inner layout.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component.Extension
{
    public class BannerItemData
    {
        public BannerItemData(int groupIndex, int itemIndex)
        {
            // Each index is zero-padded to at least two digits, so group 3, item 12 gives "03-12";
            // values of 100 or more print in full.
            TextString = string.Format("{0:D2}-{1:D2}", groupIndex, itemIndex);
        }

        public string TextString
        {
            get; set;
        }
        public string ResourceURL
        {
            get; set;
        }
    }
    internal class BannerItem : Component
    {
        /// <summary>
        /// Created in Initialize, so ResourceUrl must not be used before construction finishes.
        /// </summary>
        private ImageBox mainImage;
        private Layout bannerLayout;

        public BannerItem()
        {
            Initialize();
        }

        public string ResourceUrl
        {
            get => mainImage.ResourceUrl;
            set => mainImage.ResourceUrl = value;
        }

        public override void UpdateLayout()
        {
            // The inner layout gets this component's unit size before it lays out, so its children
            // are sized to the current unit.
            bannerLayout.UnitSize = this.UnitSize;
            bannerLayout.UpdateLayout();
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // The child views are destroyed only on explicit disposal; base.Dispose runs in every
            // case that gets past the disposed check.
            if (type == DisposeTypes.Explicit)
            {
                DestroyUtility.DestroyView<ImageBox>(ref mainImage);
                DestroyUtility.DestroyView<Layout>(ref bannerLayout);
            }

            base.Dispose(type);
        }

        private void Initialize()
        {
            // EnablePropagateState is set so the layout passes its state on to the image it
            // contains.
            bannerLayout = new Layout(LayoutTypes.VERTICAL) { EnablePropagateState = true };
            Add(bannerLayout);

            mainImage = new ImageBox() { PressedStateEnabled = true };
            bannerLayout.Add(mainImage);
        }
    }
}
