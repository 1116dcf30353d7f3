/*
 * Five kinds, valued 0 to 4 in order, with others last.
 */
namespace Tizen.TV.App.Menu
{
    public enum UGType
    {
        Page,
        Popup,
        Tile,
        Loading,
        others
    }
}
