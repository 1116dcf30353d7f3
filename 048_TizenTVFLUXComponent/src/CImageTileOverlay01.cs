/*
 * Configures the overlay tile with a single-line text tile 8 units high at index 1-3-4, registered
 * as both TextTile and MainInfo. The main text gets 24 points and a color preset, and its layout 5
 * units. The plane color chip that CreateMainInfo cleared is set again.
 */
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.FLUX.Component
{
    public class CImageTileOverlay01 : CImageTileOverlayBase
    {
        public CImageTileOverlay01() : base()
        {
            CreateMainInfo("1-3-4", "C_TextTileSingleLine_01", 8);
            AddToElementTree("1-3-4", MainInfo, "TextTile");
            AddToElementTree("1-3-4", MainInfo, "MainInfo");
            TextBox textBox = MainInfo.GetElement("MainText") as TextBox;

            if (textBox != null)
            {
                textBox.ThemeTextColorPreset = "CP_Info1100A";
                textBox.PointSize = Constant.T24;
            }

            Layout layout = MainInfo.GetElement("MainTextLayout") as Layout;
            if (layout != null)
            {
                layout.UnitSizeHeight = 5;
            }

            MainInfo.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG260";
            MainInfo.LayoutParam.ItemAlign = Aligns.BottomCenter;
        }
    }
}
