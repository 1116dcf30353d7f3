/*
 * Three kinds of shortcut update, valued 0 to 2 in declaration order.
 */
namespace Tizen.TV.App.Menu
{
    public enum ShortcutUpdateType
    {
        Edit,
        EditNotNotify,
        Accessibility
    }
}
