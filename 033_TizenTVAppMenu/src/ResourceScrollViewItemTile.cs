/*
 * Builds tile JSON for items on the scroll-view pages, setting only sizes from the tile style that
 * the item's UI style maps to.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceScrollViewItemTile
    {
        public static TileUIJsonBase Data(MenuItemUIData uiData)
        {
            // Wrapper sizes come from their own ResourceCommon getters instead of the plus-two
            // rule used by the other tile builders.
            TileUIJsonBase aTileUIJsonBase = new TileUIJsonBase()
            {
                Width = ResourceCommon.GetTileWidth(ResourceCommon.GetTileType(uiData.strUIStyle)),
                WrapperWidth = ResourceCommon.GetTileWrapperWidth(ResourceCommon.GetTileType(uiData.strUIStyle)),
                Height = ResourceCommon.GetTileHeight(ResourceCommon.GetTileType(uiData.strUIStyle)),
                WrapperHeight = ResourceCommon.GetTileWrapperHeight(ResourceCommon.GetTileType(uiData.strUIStyle))
            };
            return aTileUIJsonBase;
        }
    }
}
