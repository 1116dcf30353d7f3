/*
 * Shows a double-line text tile with a title, a subtitle value and a main image. CreateView and
 * UpdateView both push the same three UIJson fields and then relayout the tile.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.App.Menu
{
    internal class VPIconTitleValueTile: VPTextTileDoubleLine_02
    {

        protected override void CreateView()
        {
            base.CreateView();
            // Assigns SubText1 directly at creation. Updates go through
            // FluxExternal.UpdateSubText1 instead.
            this.textTile.SubText1 = this.TileViewModel.UIJson.SubTitle;
            FluxExternal.UpdateMainText(this.textTile, this.TileViewModel.UIJson.Title);
            FluxExternal.UpdateMainImageResourceURL(this.textTile, this.TileViewModel.UIJson.ImageResourcePath);
            this.textTile.UpdateLayout();
        }

        protected override void UpdateView()
        {
            base.UpdateView();
            FluxExternal.UpdateSubText1(this.textTile, this.TileViewModel.UIJson.SubTitle);
            FluxExternal.UpdateMainText(this.textTile, this.TileViewModel.UIJson.Title);
            FluxExternal.UpdateMainImageResourceURL(this.textTile, this.TileViewModel.UIJson.ImageResourcePath);
            this.textTile.UpdateLayout();
        }
    }
}
