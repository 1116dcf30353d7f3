/*
 * Puts a double-line text tile 12 units high at overlay index 1-3-4, aligned bottom center, and
 * reapplies the plane color chip cleared by CreateMainInfo. The main text is 24 points and 5 units
 * tall, the sub text 20 points with its own color preset, and the sub text layout 4 units. Each
 * lookup is skipped when the element is absent or of another type.
 */
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.FLUX.Component
{
    public class CImageTileOverlay03 : CImageTileOverlayBase
    {
        public CImageTileOverlay03() : base()
        {
            CreateMainInfo("1-3-4", "C_TextTileDoubleLine_01", 12);
            AddToElementTree("1-3-4", MainInfo, "TextTile");
            AddToElementTree("1-3-4", MainInfo, "MainInfo");
            MainInfo.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG260";

            TextBox textBox = MainInfo.GetElement("MainText") as TextBox;

            if (textBox != null)
            {
                textBox.PointSize = Constant.T24;
                textBox.ThemeTextColorPreset = "CP_Info1100A";
                textBox.UnitSizeHeight = 5;
            }

            TextBox subTextBox = MainInfo.GetElement("SubText1") as TextBox;

            if (subTextBox != null)
            {
                subTextBox.PointSize = Constant.T20;
                subTextBox.ThemeTextColorPreset = "CP_Info180A";
            }

            Layout layout = MainInfo.GetElement("SubTextLayout") as Layout;
            if (layout != null)
            {
                layout.UnitSizeHeight = 4;
            }

            MainInfo.LayoutParam.ItemAlign = Aligns.BottomCenter;
        }
    }
}
