/*
 * Builds the fixed descriptor for the search icon tile: an image tile showing a shared SVG under
 * the database root path, with no focus enlargement and fixed theme colour presets, sized from its
 * style.
 */
namespace Tizen.TV.App.Menu
{
    class ResourceSearchIconTile
    {
        static public TileUIJsonBase Data()
        {
            var json = new ImageTileUIJson()
            {
                Style = TileStyle.SearchIcon,
                SelectStyle = TileSelectStyle.Search,
                ImageResourcePath = Service.CoBA.Common.DB.PATH_ROOT + "shared/res/i_icon_function_search.svg",
                // Scale
                focusScale = 1f,
                // Theme color
                PlaneThemeColorPreset = "CP_Plane110",
                OverlayThemeColorPreset = "CP_Info1100"
            };
            // Tile and wrapper both take the style's size, so the wrapper adds no margin here.
            json.Width = ResourceCommon.GetTileWidth(json.Style);
            json.Height = ResourceCommon.GetTileHeight(json.Style);
            json.WrapperWidth = ResourceCommon.GetTileWidth(json.Style);
            json.WrapperHeight = ResourceCommon.GetTileHeight(json.Style);
            return json;
        }
    }
}
