/*
 * Builds a recent-item tile whose width follows the measured width of its title, up to a maximum.
 */
namespace Tizen.TV.App.Menu
{
    internal class ResourceRecentItemTile
    {
        public static TileUIJsonBase Data(MenuItemUIData uiData)
        {
            TileUIJsonBase tileUIJsonBase = new TileUIJsonBase
            {
                Enable = uiData.bEnable,
                Focusable = true,
                Style = ResourceCommon.GetTileType(uiData.strUIStyle),
                SelectStyle = ResourceCommon.GetTileSelectType(uiData.strSelectStyle),
                Title = uiData.strDisplayName,
                focusScale = 1.0f
            };

            // The tile width starts as the measured title width plus 8.
            var displayNameWidth = FontUtil.GetTextBoxWidth(tileUIJsonBase.Title,
                    7, FontUtil.FontType.TipsButtonTextTile) + 8;

            tileUIJsonBase.Height = ResourceCommon.GetTileHeight(tileUIJsonBase.Style);

            // The cap is 45 for the "searchrecentitem" select style and 39 otherwise. For example,
            // a measured width of 35 gives 43, which stays 43 for search items but is cut to 39
            // for others.
            var nameMaxWidth = uiData.strSelectStyle == "searchrecentitem" ? 
                45 : 39;
            tileUIJsonBase.Width = displayNameWidth > nameMaxWidth ? nameMaxWidth : displayNameWidth;
            // The wrapper width matches the tile width, with no extra margin.
            tileUIJsonBase.WrapperWidth = displayNameWidth > nameMaxWidth ? nameMaxWidth : displayNameWidth;
            tileUIJsonBase.WrapperHeight = ResourceCommon.GetTileHeight(tileUIJsonBase.Style);

            return tileUIJsonBase;
        }
    }
}
