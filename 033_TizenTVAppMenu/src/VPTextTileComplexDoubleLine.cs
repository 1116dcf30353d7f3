/*
 * Two-line complex text tile: after the base tile is built, main and sub text get 5 units of
 * height each and the InfoArea is padded 2 vertically and 3 horizontally.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    internal class VPTextTileComplexDoubleLine: VPTextTileComplexBase
    {
        protected override void CreateView()
        {
            base.CreateView();
            textTileComplex.MainTextUnitSizeHeight = 5;
            textTileComplex.SubTextUnitSizeHeight = 5;

            if (textTileComplex.GetElement("InfoArea") is Layout infoArea)
            {
                infoArea.LayoutParam.Padding = new Padding() { Top = 2, Left = 3, Right = 3, Bottom = 2 };
            }
        }
    }
}
