/*
 * Region kinds: None is explicitly zero, then Caption and Description.
 */
namespace Tizen.TV.App.Menu
{
    internal enum RegionKindType
    {
        None = 0,
        Caption,
        Description
    }
}
