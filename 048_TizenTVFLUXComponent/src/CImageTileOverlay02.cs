/*
 * Puts a single-line text tile 9 units high at overlay index 1-3-4, registered as both TextTile
 * and MainInfo and aligned bottom center. The plane color chip cleared by CreateMainInfo is set
 * again. Main text and SubText1 both get 24 points and one color preset; each is skipped when
 * GetElement finds nothing of that type.
 */
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.FLUX.Component
{
    public class CImageTileOverlay02 : CImageTileOverlayBase
    {
        public CImageTileOverlay02() : base()
        {
            CreateMainInfo("1-3-4", "C_TextTileSingleLine_02", 9);
            AddToElementTree("1-3-4", MainInfo, "TextTile");
            AddToElementTree("1-3-4", MainInfo, "MainInfo");
            MainInfo.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG260";

            TextBox textBox = MainInfo.GetElement("MainText") as TextBox;
            if (textBox != null)
            {
                textBox.PointSize = Constant.T24;
                textBox.ThemeTextColorPreset = "CP_Info1100A";
            }

            TextBox subTextBox = MainInfo.GetElement("SubText1") as TextBox;
            if (subTextBox != null)
            {
                subTextBox.PointSize = Constant.T24;
                subTextBox.ThemeTextColorPreset = "CP_Info1100A";
            }

            Layout layout = MainInfo.GetElement("MainTextLayout") as Layout;
            if (layout != null)
            {
                layout.UnitSizeHeight = 5;
            }

            MainInfo.LayoutParam.ItemAlign = Aligns.BottomCenter;
        }
    }
}
