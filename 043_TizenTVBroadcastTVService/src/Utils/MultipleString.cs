using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.Utils
{
    /// <summary>The language of a track code as the TV service packs it (three ISO 639 letters, first letter in the high byte).</summary>
    public static class MultipleString
    {
        public static LanguageCode MultipleSound(uint code)
        {
            char[] letters = { (char)((code >> 16) & 0xFF), (char)((code >> 8) & 0xFF), (char)(code & 0xFF) };
            string name = new string(letters).Trim('\0', ' ').ToUpperInvariant();
            if (name.Length > 0 && Enum.TryParse(name, out LanguageCode language) && Enum.IsDefined(typeof(LanguageCode), language))
            {
                return language;
            }
            return LanguageCode.Unknown;
        }
    }
}
