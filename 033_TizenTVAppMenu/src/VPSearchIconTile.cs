/*
 * An icon tile with a 3-by-3 unit icon; selecting it enters search mode instead of running the
 * base selection.
 */
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPSearchIconTile : VPIconTileBase
    {
        protected override void CreateView()
        {
            base.CreateView();
            // Set after base.CreateView, which must already have built iconButton.
            this.iconButton.IconSize = new FLUX.UnitSize(3, 3);
        }

        public override void OnSelected()
        {
            FSLogger.Info("OnSelected");
            Singleton<SearchController>.GetInstance().EnterSearchMode();
        }
    }
}
