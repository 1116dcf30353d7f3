using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    internal partial class FontUtil
    {
        /// <summary>
        /// Styles a text box, a text button or a tooltip by font type (the sender only names the caller in the
        /// log); a scrollable text box wraps its lines so that it can be scrolled.
        /// </summary>
        public static void SetProperty(View view, FontType fontType, string sender = "", bool SetColor = true, bool isScrollable = false)
        {
            switch (view)
            {
                case TextBox textBox:
                    SetProperty(textBox, fontType, sender, SetColor);
                    if (isScrollable)
                    {
                        textBox.MultiLine = true;
                    }
                    break;
                case ButtonBasicText button:
                    SetProperty(button, fontType, sender, SetColor);
                    break;
                case Tooltip tooltip:
                    SetProperty(tooltip, fontType, sender);
                    break;
                case Component component when component.GetElement("Text") is TextBox text:
                    SetProperty(text, fontType, sender, SetColor);
                    break;
            }
        }
    }
}
