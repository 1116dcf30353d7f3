/*
 * Builds the back-icon tile JSON used by several page builders, with fixed styles, theme color
 * presets and a 1.04 focus scale.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourcePreviousTile
    {
        public static TileUIJsonBase Data()
        {
            // The icon follows the current UI direction: Left selects the previous arrow image and
            // any other direction the next arrow image, both under DB.PATH_ROOT.
            ImageTileUIJson imageTileUIJsonBase = new ImageTileUIJson
            {
                Style = TileStyle.PreviousIcon,
                SelectStyle = TileSelectStyle.Previous,
                ImageResourcePath = $"{ DB.PATH_ROOT}{((CurrentState.currentUIDirection == FLUX.UIDirection.Left) ? "shared/res/i_icon_function_photoprevious.svg" : "shared/res/i_icon_function_photonext.svg")}",
                focusScale = 1.04f,
                PlaneThemeColorPreset = "CP_Plane200",
                OverlayThemeColorPreset = "CP_Info170",
            };
    
            imageTileUIJsonBase.Width = ResourceCommon.GetTileWidth(imageTileUIJsonBase.Style);
            imageTileUIJsonBase.Height = ResourceCommon.GetTileHeight(imageTileUIJsonBase.Style);
            // Unlike most tiles, this one adds no extra wrapper width; wrapper and tile sizes are
            // equal.
            imageTileUIJsonBase.WrapperWidth = ResourceCommon.GetTileWidth(imageTileUIJsonBase.Style);
            imageTileUIJsonBase.WrapperHeight = ResourceCommon.GetTileHeight(imageTileUIJsonBase.Style);
            return imageTileUIJsonBase;
        }
    }
}
