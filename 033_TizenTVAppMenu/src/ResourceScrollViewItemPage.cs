/*
 * Builds page JSON for the recent, suggestion and main-menu item pages. Only width and height are
 * set, from the tile style that the item's UI style maps to.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceScrollViewItemPage
    {
        public static PageUIJsonBase Data(MenuItemUIData uiData)
        {
            FSLogger.InfoC("ViewPluginPage Create " + uiData.strUIStyle);
            PageUIJsonBase aPageUIJsonBase = new PageUIJsonBase()
            {
                Width = ResourceCommon.GetTileWidth(ResourceCommon.GetTileType(uiData.strUIStyle)),
                Height = ResourceCommon.GetTileHeight(ResourceCommon.GetTileType(uiData.strUIStyle)),
            };

            return aPageUIJsonBase;
        }
    }
}
