using System.Globalization;

namespace Tizen.TV.Service.Ambient.Util
{
    internal static class CheckFontStyleUtil
    {
        /// <summary>"black" or "white" (any case) to its font style; anything else is invalid.</summary>
        internal static EFontStyle ConverFontStyle(string fontColor)
        {
            switch (fontColor?.Trim().ToLowerInvariant())
            {
                case "black":
                    return EFontStyle.E_BLACK_FONT;
                case "white":
                    return EFontStyle.E_WHITE_FONT;
                default:
                    return EFontStyle.E_INVALID_FONT;
            }
        }

        /// <summary>
        /// The font that reads on a background: for a background colour "#RRGGBB", white on a dark
        /// colour (luma below 128) and black on a light one; a background given as an image path is
        /// not analysed and gets the default black font.
        /// </summary>
        internal static EFontStyle GetFontStyle(string backgroundImage)
        {
            string v = backgroundImage?.Trim();
            if (v == null || v.Length != 7 || v[0] != '#' || !int.TryParse(v.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb))
            {
                return EFontStyle.E_BLACK_FONT;
            }
            int r = (rgb >> 16) & 0xFF, g = (rgb >> 8) & 0xFF, b = rgb & 0xFF;
            int luma = (299 * r + 587 * g + 114 * b) / 1000;
            return luma < 128 ? EFontStyle.E_WHITE_FONT : EFontStyle.E_BLACK_FONT;
        }
    }
}
