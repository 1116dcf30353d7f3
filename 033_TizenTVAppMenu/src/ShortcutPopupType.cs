/*
 * Which shortcut popup is shown: none, accessibility, or edit.
 */
namespace Tizen.TV.App.Menu
{
    internal enum ShortcutPopupType
    {
        None,
        Accessibility,
        Edit
    }
}
