/*
 * Builds the delete-all tile for the recent list, sized from the RecentDeleteAll style. It uses a
 * delete icon under DB.PATH_ROOT, theme color presets, a 1.0 focus scale and a default title
 * string.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceRecentIconTile
    {
        public static TileUIJsonBase Data()
        {
            // No SelectStyle is assigned here, so the tile keeps whatever value the class starts
            // with.
            ImageTileUIJson imageTileUIJsonBase = new ImageTileUIJson
            {
                Style = TileStyle.RecentDeleteAll,
                ImageResourcePath = $"{DB.PATH_ROOT}shared/res/i_icon_function_delete.svg",
                focusScale = 1.0f,
                PlaneThemeColorPreset = "CP_Plane110",
                OverlayThemeColorPreset = "CP_Info1100",
                Title = DefaultData.GetDefaultString("COM_SID_DELETE_ALL")
            };

            imageTileUIJsonBase.Width = ResourceCommon.GetTileWidth(imageTileUIJsonBase.Style);
            imageTileUIJsonBase.Height = ResourceCommon.GetTileHeight(imageTileUIJsonBase.Style);
            // Wrapper size equals tile size.
            imageTileUIJsonBase.WrapperWidth = ResourceCommon.GetTileWidth(imageTileUIJsonBase.Style);
            imageTileUIJsonBase.WrapperHeight = ResourceCommon.GetTileHeight(imageTileUIJsonBase.Style);
            return imageTileUIJsonBase;
        }
    }
}
