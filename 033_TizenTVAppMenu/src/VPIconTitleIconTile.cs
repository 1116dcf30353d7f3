/*
 * Shows a single-line tile with a main image and a 3x3 component area. That area holds a frame
 * layout containing a second icon and a centered loading spinner. SecondIconResourcePath selects
 * what appears there: the spinner, nothing, or the second icon loaded from that path. CreateView
 * builds the nested layouts and then calls UpdateView, which refreshes both images. Selecting the
 * tile writes a value for its menu ID through DataProvider.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPIconTitleIconTile : VPTextTileComplexSingleLine
    {
        /// <summary>
        /// All four are created in CreateView only when a ComponentArea element exists.
        /// </summary>
        Layout frameLayout = null;
        Layout loadingLayout = null;
        ImageBox secondIcon = null;
        Loading loading = null;

        protected override void CreateView()
        {
            base.CreateView();
            this.textTileComplex.ImageBoxVisibility = true;
            if (this.textTileComplex.GetElement("MainImage") is ImageBox mainImage)
            {
                mainImage.UnitSize = new UnitSize(6, 6);
            }
            this.textTileComplex.ComponentAreaUnitSize = new UnitSize(3, 3);
            if (this.textTileComplex.GetElement("ComponentArea") is Component componentArea)
            {
                // The second icon and the loading layout are both added to this one frame layout
                // and share the 3x3 area.
                this.frameLayout = new Layout(LayoutTypes.LayoutFrame)
                {
                    UnitSize = new UnitSize(3, 3),
                };
                this.frameLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                this.frameLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                componentArea.Add(this.frameLayout);

                this.secondIcon = new ImageBox()
                {
                    UnitSize = new UnitSize(3, 3),
                };
                this.frameLayout.Add(this.secondIcon);

                this.loadingLayout = new Layout(LayoutTypes.LayoutLinear)
                {
                    UnitSize = new UnitSize(3, 3),
                };
                // Centers the spinner inside its 3x3 linear layout.
                this.loadingLayout.LayoutParam.Align = Aligns.MiddleCenter;
                this.frameLayout.Add(this.loadingLayout);

                this.loading = new Tizen.TV.FLUX.Component.Loading("C_Loading_01")
                {
                    UnitSize = new UnitSize(10, 10),
                };
                this.loadingLayout.Add(this.loading);
            }
            this.UpdateView();
        }

        protected override void UpdateView()
        {
            base.UpdateView();
            FSLogger.InfoC("%s1", TileViewModel.UIJson.ImageResourcePath);
            FSLogger.InfoC("%s1", (TileViewModel.UIJson as IconTitleIconTileUIJson)?.SecondIconResourcePath);
            FluxExternal.UpdateMainImageResourceURL(this.textTileComplex, TileViewModel.UIJson.ImageResourcePath);
            this.UpdateComponentArea();
        }

        protected override void DestroyView()
        {
            // Disposes the children before the layouts that contain them.
            EraseUtil.DisposeAndErase(ref this.loading);
            EraseUtil.DisposeAndErase(ref this.secondIcon);
            EraseUtil.DisposeAndErase(ref this.loadingLayout);
            EraseUtil.DisposeAndErase(ref this.frameLayout);
            base.DestroyView();
        }

        public override void OnSelected()
        {
            // A null or empty Value becomes "1". A Value of "3", for example, is passed unchanged.
            // The trailing false is forwarded to SetItemValue as is.
            string newValue = string.IsNullOrEmpty(TileViewModel.UIJson.Value) ? "1" : TileViewModel.UIJson.Value;
            Singleton<DataProvider>.GetInstance().SetItemValue(TileViewModel.MenuID, newValue, false);
        }

        private void UpdateComponentArea()
        {
            // If the UIJson is some other type, the component area is left untouched.
            if (TileViewModel.UIJson is IconTitleIconTileUIJson iconTitleIconTileUIJson)
            {
                // "loading" shows the spinner and an empty string hides both children. Any other
                // value shows the second icon with that path.
                if (iconTitleIconTileUIJson.SecondIconResourcePath == "loading")
                {
                    this.loading.Show();
                    this.secondIcon.Hide();
                }
                else if (iconTitleIconTileUIJson.SecondIconResourcePath == "")
                {
                    this.loading.Hide();
                    this.secondIcon.Hide();
                }
                else
                {
                    this.loading.Hide();
                    this.secondIcon.Show();
                    FluxExternal.UpdateResourceURL(this.secondIcon, iconTitleIconTileUIJson.SecondIconResourcePath);
                }
                // Re-lays out the frame layout after the visibility changes.
                this.frameLayout.UpdateLayout();
            }
        }
    }
}
