/*
 * Two RIS kinds: Hover is 0 and Focus is 1.
 */
namespace Tizen.TV.App.Menu
{
    internal enum RISType
    {
        Hover,
        Focus
    }
}
