using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    /// <summary>The font styling in the form text.SetProperty(fontType, sender, setColor).</summary>
    internal static class FontUtilExtension
    {
        public static void SetProperty(this TextBox textBox, FontUtil.FontType fontType, string sender = "", bool SetColor = true)
        {
            FontUtil.SetProperty(textBox, fontType, sender, SetColor);
        }
    }
}
