/*
 * Builds the JSON for an option tile by copying enable state, styles, group, title, value and the
 * selected flag from the item data. The tile is always focusable and gets no subtitle or icon.
 */
namespace Tizen.TV.App.Menu
{
    internal class ResourceOptionTile
    {
        public static TileUIJsonBase Data(MenuItemUIData uiData)
        {
            OptionTileUIJson optionTileUIJsonBase = new OptionTileUIJson
            {
                Enable = uiData.bEnable,
                Focusable = true,
                Style = ResourceCommon.GetTileType(uiData.strUIStyle),
                SelectStyle = ResourceCommon.GetTileSelectType(uiData.strSelectStyle),
                GroupID = uiData.nGroupId,
                Title = uiData.strDisplayName,
                Value = uiData.strItemValue,
                Selected = uiData.bSelect
            };

            optionTileUIJsonBase.Width = ResourceCommon.GetTileWidth(optionTileUIJsonBase.Style);
            optionTileUIJsonBase.Height = ResourceCommon.GetTileHeight(optionTileUIJsonBase.Style);
            // The wrapper is two units wider than the tile, for example 42 for a style width of
            // 40.
            optionTileUIJsonBase.WrapperWidth = ResourceCommon.GetTileWidth(optionTileUIJsonBase.Style) + 2;
            optionTileUIJsonBase.WrapperHeight = ResourceCommon.GetTileHeight(optionTileUIJsonBase.Style);
            return optionTileUIJsonBase;
        }
    }
}
