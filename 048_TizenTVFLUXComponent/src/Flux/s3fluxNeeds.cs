// Own code (FLUX core of 048): the natural height of a multi-line text box, which the scrollable text scrolls.
namespace Tizen.TV.FLUX.Component
{
    public partial class TextBox
    {
        /// <summary>
        /// A wrapping (multi-line) text box given no height takes the height of its text: one line per line break,
        /// each the point size in pixels (72 points, 96 pixels an inch) plus the line gap. Nothing is measured or drawn.
        /// </summary>
        private void FitHeightToText()
        {
            if (OverflowOption != TextBoxOverflowOption.MultiLine || UnitSizeHeight != 0)
            {
                return;
            }
            SizeHeight = LineCount * (PointSize * 96f / 72f + LineGap);
        }
    }
}
