/*
 * Builds one immersive banner item: a full-size absolute root layering a video area, a main image
 * and an item area aligned bottom-end. The constructor builds only these fixed layers, and the
 * item area and its contents are added on demand. CreateItemArea must run before
 * CreateSubImageBox, CreateButton or CreatePagination, because each of those adds to ItemArea and
 * throws NullReferenceException while it is null. CreatePagination is virtual, so a subclass can
 * change the pagination type and keep the same size and key.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class CImmersiverBannerItem01 : PresetBase
    {
        internal Layout RootLayout = null;
        internal Layout ItemAreaLayout = null;
        internal Layout VideoArea = null;
        internal Layout ItemArea = null;
        internal ImageBox MainImage = null;
        internal ImageBox SubImage = null;
        internal ButtonBasicText Button = null;
        internal Component Pagination = null;

        public CImmersiverBannerItem01()
        {
            Initialize();
        }

        private void Initialize()
        {
            RootLayout = new Layout(LayoutTypes.ABSOLUTE);
            RootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            RootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            AddToElementTree("1", RootLayout, nameof(RootLayout));

            VideoArea = new Layout();
            AddToElementTree("1-1", VideoArea, nameof(VideoArea));

            MainImage = new ImageBox();
            AddToElementTree("1-2", MainImage, nameof(MainImage));

            ItemAreaLayout = new Layout(LayoutTypes.VERTICAL);
            // Bottom-end alignment with a bottom padding of 12 and a right padding of 22 keeps the
            // item area away from the lower-right edge.
            ItemAreaLayout.LayoutParam.Align = Aligns.BOTTOM_END;
            ItemAreaLayout.LayoutParam.Padding.Bottom = 12;
            ItemAreaLayout.LayoutParam.Padding.Right = 22;

            ItemAreaLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            ItemAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            AddToElementTree("1-3", ItemAreaLayout, nameof(ItemAreaLayout));
        }

        /// <summary>
        /// Create ItemArea
        /// </summary>
        internal void CreateItemArea()
        {
            // The item area is a fixed 60 x 34 unit vertical stack with a gap of 2. It is added to
            // ItemAreaLayout explicitly and registered under "1-3-1". A second call replaces the
            // field with a new area.
            ItemArea = new Layout(LayoutTypes.VERTICAL) { UnitSizeHeight = 34, UnitSizeWidth = 60 };
            ItemArea.LayoutParam.ItemGap = 2;
            ItemArea.LayoutParam.Align = Aligns.BOTTOM_CENTER;

            ItemAreaLayout.Add(ItemArea);
            AddToElementTree("1-3-1", ItemArea, nameof(ItemArea));
        }

        /// <summary>
        /// Create SubImage
        /// </summary>
        internal void CreateSubImageBox(string imageUrl, UnitSize subImageUnitSize)
        {
            // Only the height of subImageUnitSize is used. The width is set by the fill-to-parent
            // policy, so the image spans the item area.
            SubImage = new ImageBox() { UnitSizeHeight = subImageUnitSize.Height };
            SubImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            SubImage.ResourceUrl = imageUrl;

            ItemArea.Add(SubImage);
            AddToElementTree("1-3-1-1", SubImage, nameof(SubImage));
        }

        /// <summary>
        /// Create Button
        /// </summary>
        internal void CreateButton(string text)
        {
            // Height is fixed at 9 units and size is capped at 39 x 9, which matches the 39-unit
            // width of the pagination below it.
            Button = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSizeHeight = 9,
                MaximumUnitSize = new UnitSize(39, 9),
                Text = text
            };

            ItemArea.Add(Button);
            AddToElementTree("1-3-1-2", Button, nameof(Button));
        }

        /// <summary>
        /// Create Pagination
        /// </summary>
        internal virtual void CreatePagination()
        {
            // The pagination bar is 39 x 4 units and is registered under "1-3-1-3", after the
            // sub-image's "1-3-1-1" and the button's "1-3-1-2".
            Pagination = new Pagination("C_Pagination_01")
            {
                UnitSizeWidth = 39,
                UnitSizeHeight = 4,
                EnablePropagateState = false,
            };
            ItemArea.Add(Pagination);
            AddToElementTree("1-3-1-3", Pagination, nameof(Pagination));
        }
    }
}
