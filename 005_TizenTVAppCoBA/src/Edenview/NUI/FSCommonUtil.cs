/*
 * Reads a tile's UI extension JSON to decide whether the tile auto-plays its tab and whether it
 * belongs to an on-now layer. Both checks return false for a null tile or for an element without
 * extension data.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    // 추가적인 로직 수행을 위한 tile extension 데이터 정의 (Application 쪽에서 정의해야 함)
    // tile > content > element > UiExtension
    internal class CommonTileExtension
    {
        /// <summary>
        /// Matches the layer_style key that IsOnNowLayer reads from the extension JSON.
        /// </summary>
        public string layer_style { get; set; } = null;
        public bool auto_play_tab { get; set; } = false;
    }

    internal class FSCommonUtil
    {
        /// <summary>
        /// Layer styles that count as on-now. List.Contains uses ordinary string equality, so the
        /// case must match.
        /// </summary>
        private static List<string> supportedOnNowLayerStyle = new List<string>()
        {
            "onnow01",
            "onnow02",
            "onnowtop"
        };

        /// <summary>
        /// Parses the extension into a JsonMap; a parse failure, a missing auto_play_tab key or a
        /// non-boolean value all give false. The map is disposed after reading.
        /// </summary>
        public static bool IsAutoPlayTab(Tile tile)
        {
            if (tile == null)
            {
                return false;
            }

            if (tile.CurrentElement?.UiExtensionObject == null)
            {
                return false;
            }

            bool autoPlay = false;
            if(tile?.CurrentElement?.UiExtensionObject != null)
            {
                JsonMap extension = new JsonMap();
                if (extension.Parse(tile.CurrentElement.UiExtensionObject))
                {
                            autoPlay = extension.GetValueBool(extension.GetNode("auto_play_tab")).GetValueOrDefault();

                }
                extension.Dispose();
            }
            return autoPlay;
        }

        /// <summary>
        /// Three fixed tile IDs count as on-now without reading the extension. Any other tile needs
        /// a layer_style found in supportedOnNowLayerStyle: "onnow02" gives true, while "OnNow02"
        /// or an empty value gives false.
        /// </summary>
        public static bool IsOnNowLayer(Tile tile)
        {
            if (tile == null)
            {
                return false;
            }
            FSLogger.InfoC("Tile Id : %s1", tile.ID);

            if (tile.ID == "s/livetv.row@OnNow"
                || tile.ID == "d/dhcategory@TerraCategory_GROUP_ID_ONNOW"
                || tile.ID == "d/dhcategory@TerraCategory_GROUP_ID_LIVETV_SETUP"
            )
            {
                return true;
            }

            if (tile.CurrentElement?.UiExtensionObject == null)
            {
                return false;
            }

            string layer_style = "";
            if(tile?.CurrentElement?.UiExtensionObject != null)
            {
                layer_style = JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "layer_style");

            }

            return !string.IsNullOrEmpty(layer_style) && supportedOnNowLayerStyle.Contains(layer_style);
        }
    }
}
