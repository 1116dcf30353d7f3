/*
 * Builds the element tree for an EPG launcher card. Inside a centred horizontal box, one vertical
 * box holds a rounded background image sized by GetCardSize, and a second 24x11 vertical box
 * stacks a 10x6 icon above a 24x5 centred single-line text. The background, icon and text are
 * registered under the shared element names that EPGTileCard looks up. GetCardSize is virtual and
 * is called from this constructor, so EPGLauncherOnlyCardPreset changes the card from 28x14 to
 * 28x23 just by overriding it.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin
{
    class EPGLauncherCardPreset : CardPresetBase
    {
        //因launcher only與launcher的card尺寸不同，override此method來做區分。
        protected virtual UnitSize GetCardSize()
        {
            // Returns a new 28x14 size on each call. The constructor calls it twice, once for the
            // container and once for the background, so the two sizes always match.
            return new UnitSize(Const.EPG_LAUNCHER_CARD_WIDTH, Const.EPG_LAUNCHER_CARD_HEIGHT);
        }

        public EPGLauncherCardPreset()
        {
            Layout container = new Layout(LayoutTypes.Hbox);
            container.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            AddToElementTree("1-2", container);

            //主要container下第一個layer，用來放背景圖
            Layout bgContainer = new Layout(LayoutTypes.Vbox)
            {
                //container的對齊方式全以Align.MIDDLE_CENTER呈現
                UnitSize = GetCardSize()
            };
            bgContainer.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            AddToElementTree("1-2-1", bgContainer);

            //背景圖
            var bg = new ImageBox("C_ImageBox_01")
            {
                Name = "Background",
                UnitSize = GetCardSize(),
                RoundCornerEnabled = true,
                RoundCornerStrokeEnabled = true,
                UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.SMALL
            };
            AddToElementTree("1-2-1-1", bg, Const.ELEMENT_MAIN_IMAGE);

            //主要container下第二個layer，用來放icon以及text。
            Layout infoContainer = new Layout(LayoutTypes.Vbox)
            {
                UnitSize = new UnitSize(24, 11),
            };
            // A top padding of 2 pushes the icon-and-text block down inside the card area.
            infoContainer.LayoutParam.Padding.Top = 2;
            infoContainer.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            AddToElementTree("1-2-2", infoContainer);

            //Icon圖片
            var iconImage = new ImageBox("C_ImageBox_01")
            {
                Name = "icon",
                UnitSize = new UnitSize(10, 6),
                ScaleType = ImageBox.ScaleTypes.ScaleToSpecificSize
            };
            AddToElementTree("1-2-2-1", iconImage, Const.ELEMENT_ICON_IMAGE);

            //下半部的text
            var mainText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(24, 5),
                HorizontalAlign = HorizontalAlignment.Center,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_700",
                OverflowOption = 4, //3 point truncation
            };
            mainText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            AddToElementTree("1-2-2-2", mainText, Const.ELEMENT_MAIN_TEXT);
        }
    }

}
