using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// A page that shows the layers of its focused item (the system page of the Menu category: the source or settings
    /// tile focused in the side bar) builds its rows from that item, not from the page's own tile (PageRows).
    /// </summary>
    internal partial class PageView
    {
        private Tile layersOwner;

        private void ShowLayers(Tile owner)
        {
            if (owner == null)
            {
                return;
            }
            layersOwner = owner;
            BuildRows();
        }
    }
}
