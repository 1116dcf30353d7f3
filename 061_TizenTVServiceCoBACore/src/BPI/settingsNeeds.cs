using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    // The names the setting components (012) call the popups by.
    public partial class MessageBox
    {
        public MessageBox(string textOfTitle, string textOfContents, List<Button> listOfButtons)
            : this(textOfTitle, textOfContents, listOfButtons, 0, DimType.NONE)
        {
        }

        public partial class Button
        {
            /// <summary>The button as 012 names its arguments: Button(text: ..., selectHandler: ...).</summary>
            public Button(ButtonSelectHandler selectHandler, string text)
                : this(text, selectHandler)
            {
            }
        }
    }

    public partial class ToastPopup
    {
        /// <summary>The timeout in milliseconds as an unsigned value (012's ToastTimeOut).</summary>
        public ToastPopup(string message, Type type, Position position, uint timeout)
            : this(message, type, position, (int)timeout)
        {
        }
    }
}
