using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace AppInfoViewer
{
    /// <summary>
    /// The viewer's text styles, indexed by FontStyle: regular black text; the size stays the one
    /// the caller set.
    /// </summary>
    internal static class Style
    {
        private static readonly string[] fontFamilies = { "BreezeSans", "BreezeSans", "BreezeSansCondensed" };

        public static void SetFontStyle(TextLabel label, FontStyle style)
        {
            label.FontFamily = fontFamilies[(int)style];
            label.TextColor = Color.Black;
        }
    }
}
