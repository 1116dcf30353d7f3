/*
 * Lists three pointer events for an item: hover, leave and primary click.
 */
namespace Tizen.TV.App.Menu
{
    internal enum ItemMouseEventType
    {
        Hover,
        Leave,
        PrimaryClick
    }
}
