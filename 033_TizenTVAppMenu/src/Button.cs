/*
 * Holds a button label and an optional parameterless callback; OnClicked runs the callback if one
 * was given and otherwise does nothing.
 */
namespace Tizen.TV.App.Menu
{
    internal class Button
    {
        public string Text { get; set; }
        public ButtonSelectHandler Handler { get; set; }

        public Button(string text, ButtonSelectHandler handler = null)
        {
            Text = text;
            if (handler != null)
            {
                Handler = new ButtonSelectHandler(handler);
            }
        }

        public void OnClicked()
        {
            if (Handler != null)
            {
                Handler();
            }
        }
    }
}
