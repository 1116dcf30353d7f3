/*
 * Builds a grid tile: it adds a check box, two additional-info elements, and a centred single-line
 * text tile whose recording icon and sub text start hidden.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.MyContents
{
    public class MCCImageTilePresetCustom : CImageTileBottomBase
    {
        public MCCImageTilePresetCustom()
        {
            try
            {
                CreateCheckBox();
                CreateAdditionalInfo1();
                CreateAdditionalInfo2();

                CreateTextTile("1-2-2", "C_TextTileSingleLine_02", MCOSDDefines.GRID_RECORD_LAYOUT_HEIGHT);
                // Looked up by the same key passed to CreateTextTile and stretched to the tile's
                // full width.
                elements["1-2-2"].LayoutParam.WidthResizePolicy = ResizePolicyTypes.RES_POL_FILL_TO_PARENT;
                TextTileBase textTile = elements["1-2-2"] as TextTileBase;
                if (textTile != null)
                {
                    TextBox mainText = textTile.GetElement("MainText") as TextBox;
                    if (mainText != null)
                    {
                        mainText.PointSize = Constant.T24;
                        mainText.HorizontalAlign = HorizontalAlignment.Center;
                    }


                   // The recording icon is sized and named here but hidden. The name lets it be
                   // found and shown later.
                   textTile.GetElement("MainTextLayout").UnitSizeHeight = MCOSDDefines.GRID_RECORD_MAINTEXT_HEIGHT;
                   if (textTile.GetElement("MainImage") != null)
                   {
                        textTile.GetElement("MainImage").UnitSize = new UnitSize(MCOSDDefines.GRID_RECORD_MAINIMAGE_WIDTH, MCOSDDefines.GRID_RECORD_MAINIMAGE_HEIGHT);
                        textTile.GetElement("MainImage").Name = "recordingIcon";
                       textTile.GetElement("MainImage").Hide();
                   }

                    if (textTile.GetElement("SubText1") != null)
                    {
                        textTile.GetElement("SubText1").Hide();
                    }

                }
   
            }
            catch (Exception e)
            {
               
                // Any exception ends construction early, leaving the elements built so far in
                // place. The error is only logged.
                MCLogger.E("CImageTilePresetCustom error: " + e.Message);

            }
        }
    }
}
