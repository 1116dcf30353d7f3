/*
 * Builds a title-and-slider tile descriptor from one menu item's UI data, copying its texts,
 * group, enabled state, current value and the minimum, maximum and step that bound the slider.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    class ResourceTitleSliderTile
    {
        static public TileUIJsonBase Data(MenuItemUIData uiData)
        {
            var json = new TitleSliderTileUIJson()
            {
                Enable = uiData.bEnable,
                Focusable = true,
                Style = ResourceCommon.GetTileType(uiData.strUIStyle),
                SelectStyle = ResourceCommon.GetTileSelectType(uiData.strSelectStyle),
                GroupID = uiData.nGroupId,
                Title = uiData.strDisplayName,
                Value = uiData.strItemValue,
                MinValue = uiData.fMinValue,
                MaxValue = uiData.fMaxValue,
                StepValue = uiData.fStepValue
            };
            json.Width = ResourceCommon.GetTileWidth(json.Style);
            json.Height = ResourceCommon.GetTileHeight(json.Style);
            // The wrapper is 2 wider than the tile but the same height, as with the title-icon
            // tile.
            json.WrapperWidth = ResourceCommon.GetTileWidth(json.Style) + 2;
            json.WrapperHeight = ResourceCommon.GetTileHeight(json.Style);

            return json;
        }
    }
}
