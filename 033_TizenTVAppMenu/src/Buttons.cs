/*
 * Factory methods build labelled buttons from localized text. Cancel, Close and the parameterless
 * No always close the current popup. OK, Reset, Yes and No with a handler run whatever callback is
 * passed, or nothing when it is null.
 */
namespace Tizen.TV.App.Menu
{
    internal class Buttons
    {
    public static Button CancelButton()
        {
            return new Button(TextResourceHelper.GetText(TextType.Cancel), PopupGUIUtil.GetClosePopupHandler());
        }

    public static Button CloseButton()
        {
            return new Button(TextResourceHelper.GetText(TextType.Close), PopupGUIUtil.GetClosePopupHandler());
        }

    public static Button NoButton()
        {
            return new Button(TextResourceHelper.GetText(TextType.No), PopupGUIUtil.GetClosePopupHandler());
        }

    public static Button OkButton(ButtonSelectHandler handler = null)
        {
            return new Button(TextResourceHelper.GetText(TextType.OK), handler);
        }

    public static Button ResetButton(ButtonSelectHandler handler = null)
        {
            return new Button(TextResourceHelper.GetText(TextType.Reset), handler);
        }

    public static Button YesButton(ButtonSelectHandler handler = null)
        {
            return new Button(TextResourceHelper.GetText(TextType.Yes), handler);
        }

    /// <summary>
    /// A call to NoButton with no argument binds to the parameterless overload above, because C#
    /// prefers the candidate that needs no default values.
    /// </summary>
    public static Button NoButton(ButtonSelectHandler handler = null)
        {
            return new Button(TextResourceHelper.GetText(TextType.No), handler);
        }
    }
}
