/*
 * Builds tile JSON for the "icon.title" and "icon.title.value" styles as an OptionTileUIJson. It
 * adds a display icon, display value and selected state to the usual copied fields, then sizes the
 * tile from the resolved style.
 */
namespace Tizen.TV.App.Menu
{
    internal class ResourceIconTitleValueTile
    {
        public static TileUIJsonBase Data(MenuItemUIData uiData)
        {
            // Unlike ResourceOptionTile, this builder also sets SubTitle from strItemDisplayValue
            // and ImageResourcePath from strDisplayIcon.
            OptionTileUIJson optionTileUIJsonBase = new OptionTileUIJson
            {
                Enable = uiData.bEnable,
                Focusable = true,
                Style = ResourceCommon.GetTileType(uiData.strUIStyle),
                SelectStyle = ResourceCommon.GetTileSelectType(uiData.strSelectStyle),
                GroupID = uiData.nGroupId,
                Title = uiData.strDisplayName,
                SubTitle = uiData.strItemDisplayValue,
                Value = uiData.strItemValue,
                ImageResourcePath = uiData.strDisplayIcon,
                Selected = uiData.bSelect
            };

            optionTileUIJsonBase.Width = ResourceCommon.GetTileWidth(optionTileUIJsonBase.Style);
            optionTileUIJsonBase.Height = ResourceCommon.GetTileHeight(optionTileUIJsonBase.Style);
            // The wrapper width is the tile width plus two.
            optionTileUIJsonBase.WrapperWidth = ResourceCommon.GetTileWidth(optionTileUIJsonBase.Style) + 2;
            optionTileUIJsonBase.WrapperHeight = ResourceCommon.GetTileHeight(optionTileUIJsonBase.Style);
            return optionTileUIJsonBase;
        }
    }
}
