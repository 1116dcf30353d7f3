/*
 * Builds the element tree for an EPG genre card. A centred horizontal box holds a 38x14 overlay,
 * in which a rounded background image covers the whole card and a 31x10 left-aligned area carries
 * a 21x10 text box. The background and the text are registered under the shared element names so
 * that EPGTileCard can find them once the preset is applied. The text box style comes from the
 * virtual GetTextBoxType, which runs during construction, so a subclass can change the style
 * without rebuilding the layout.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin
{
    class EPGGenreCardPresent : CardPresetBase
    {
        public EPGGenreCardPresent()
        {
            Layout rootContainer = new Layout(LayoutTypes.Hbox);
            //the position of Layout containing maintext and mainImage
            rootContainer.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            AddToElementTree("1-2", rootContainer);

            // An overlay stacks its children, so the background image and the text area share the
            // same 38x14 space.
            Layout mainContainer = new Layout(LayoutTypes.Overlay)
            {
                UnitSize = new UnitSize(Const.EPG_GENRE_CARD_WIDTH, Const.EPG_GENRE_CARD_HEIGHT)
            };
            mainContainer.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            AddToElementTree("1-2-1", mainContainer);

            //Card background, mainImage
            var bgImage = new ImageBox("C_ImageBox_01")
            {
                Name = "Background",
                UnitSize = new UnitSize(Const.EPG_GENRE_CARD_WIDTH, Const.EPG_GENRE_CARD_HEIGHT),
                ScaleType = ImageBox.ScaleTypes.AspectFitToFrame, //Keep aspect ratio and centered
                RoundCornerEnabled = true,
                RoundCornerStrokeEnabled = true,
                UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.SMALL
            };
            AddToElementTree("1-2-1-1", bgImage, Const.ELEMENT_MAIN_IMAGE);

            Layout partialContainer = new Layout(LayoutTypes.Overlay)
            {
                UnitSize = new UnitSize(31, 10),
            };
            partialContainer.LayoutParam.Align = Aligns.MIDDLE_LEFT;
            partialContainer.LayoutParam.Padding.Right = 2;
            AddToElementTree("1-2-1-2", partialContainer);

            //Main text
            var mainText = new TextBox(GetTextBoxType())
            {
                UnitSize = new UnitSize(21, 10),
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_700",
                OverflowOption = 4,//3 point truncation
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center
            };
            mainText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            AddToElementTree("1-2-1-2-1", mainText, Const.ELEMENT_MAIN_TEXT);

        }
        //set textbox type
        protected virtual string GetTextBoxType()
        {
            // Multi-line by default, and EPGGenreCardLongTextPresent overrides it with a
            // single-line style. It is called from the base constructor, so an override runs
            // before the subclass's own constructor body and must not use the subclass's fields.
            return "C_TextBoxMultiLine_01";
        }
    }

}
