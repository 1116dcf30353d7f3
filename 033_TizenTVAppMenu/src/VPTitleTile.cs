/*
 * Single-line text tile that adds one step: it runs UpdateView right after base.CreateView, so its
 * content is filled in as soon as the view is built.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Sub Tile for DetailDefault Tile
    /// </summary>
    internal class VPTitleTile : VPTextTileComplexSingleLine
    {
        #region public member variable
        #endregion

        #region private member variable
        #endregion

        #region private member function
        protected override void CreateView()
        {
            base.CreateView();
            UpdateView();
        }
        #endregion
    }
}
