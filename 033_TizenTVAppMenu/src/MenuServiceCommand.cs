/*
 * Two commands for the menu service, numbered 0 and 1.
 */
namespace Tizen.TV.App.Menu
{
    internal enum MenuServiceCommand
    {
        MenuGuideOn,
        AccessibilityFirstGroupItemClicked
    }
}
