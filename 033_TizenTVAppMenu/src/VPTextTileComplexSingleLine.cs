/*
 * One-line complex text tile: after the base tile is built, the main text gets 6 units of height
 * and the InfoArea is padded 2 vertically and 3 horizontally.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    internal class VPTextTileComplexSingleLine : VPTextTileComplexBase
    {
        protected override void CreateView()
        {
            base.CreateView();
            textTileComplex.MainTextUnitSizeHeight = 6;
            if (textTileComplex.GetElement("InfoArea") is Layout infoArea)
            {
                infoArea.LayoutParam.Padding = new Padding() { Top = 2, Left = 3, Right = 3, Bottom = 2 };
            }
        }
    }
}
