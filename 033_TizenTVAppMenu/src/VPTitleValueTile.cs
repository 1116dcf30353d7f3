/*
 * Double-line text tile whose second line shows the tile's SubTitle, refreshed on every
 * UpdateView. The sub-text box gets its text and font settings only once, on the first update that
 * finds a non-empty SubTitle.
 */
using System;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.Service.ViewPlugin.Common;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Sub Tile for DetailDefault Tile
    /// </summary>
    internal class VPTitleValueTile : VPTextTileComplexDoubleLine
    {
        #region public member variable
        #endregion

        #region private member variable
        bool firstUpdate = true;
        #endregion

        #region private member function
        protected override void CreateView()
        {
            base.CreateView();

            // The sub-text is made visible before the first UpdateView fills it.
            textTileComplex.SubText1Visibility = true;

            UpdateView();
        }

        protected override void UpdateView()
        {
            base.UpdateView();

            FluxExternal.UpdateSubText(textTileComplex, TileViewModel.UIJson.SubTitle);

            // While SubTitle stays null or empty the flag stays set, so styling is tried again on
            // each update. Once a SubTitle appears the flag is cleared, even if no TextBox named
            // SubText is found, and styling is not tried again.
            if (firstUpdate)
            {
                if (!global::System.String.IsNullOrEmpty(TileViewModel.UIJson.SubTitle))
                {
                    firstUpdate = false;
                    if (textTileComplex.GetElement("SubText") is TextBox subText)
                    {
                        subText.TextEnlargeEnabled = false;
                        subText.UnitSizeHeight = 5;
                        subText.EnableMarkup = true;
                        subText.OverflowOption = TextBox.OverflowType.ShrinkToFit;
                        // The font is picked for this MenuID with the ValueTextTile type, after
                        // the overflow settings are applied.
                        FontUtil.SetProperty(subText, FontUtil.FontType.ValueTextTile, TileViewModel.MenuID, true);
                    }
                }
            }
        }
        #endregion
    }
}
