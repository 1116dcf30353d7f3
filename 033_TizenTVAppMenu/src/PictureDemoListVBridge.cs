/*
 * Binds tool-list entries to single-line text tiles, working on the grouped mDatas list the base
 * class reads (groups of items). Data comes either as ready-made groups or as one flat list
 * wrapped as a single group. For each valid group and item index, OnBindItemView sets up the tile.
 * It sets its name, focus, size, main text and enabled state, always hides the sub text, and
 * narrows the main image.
 */
using System.Collections.Generic;
using System.Timers;
using Tizen.NUI;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Application;
using Tizen.TV.Network.Bluetooth;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Bnr;
using Tizen.TV.App.Menu;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.App.Menu
{
    // PictureDemoListVBridge
    public class PictureDemoListVBridge : ToolsListVBridgeBase
    {
        public PictureDemoListVBridge(global::System.Collections.Generic.List<global::System.Collections.Generic.List<ToolsItemData>> datas)
        {
            mDatas = datas;
        }

        /// <summary>
        /// A flat list becomes group 0, so every item here is addressed as (0, itemIndex).
        /// </summary>
        public PictureDemoListVBridge(global::System.Collections.Generic.List<ToolsItemData> datas)
        {
            mDatas = new List<List<ToolsItemData>>() {datas};
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.InfoC($"OnBindItemView... groupIndex: {groupIndex}, itemIndex: {itemIndex},itemView:{itemView}");

            // Indices outside mDatas leave the recycled view exactly as it was last bound.
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }

            var data = mDatas[groupIndex][itemIndex];
            // Views that are not TextTileSingleLine are left untouched.
            TextTileSingleLine tile = itemView as TextTileSingleLine;
            if (tile != null)
            {
                // The name encodes both indices: group 0, item 3 gives "PictureDemoItem0-3".
                tile.Name = "PictureDemoItem" + groupIndex.ToString() + "-" + itemIndex.ToString();
                tile.Focusable = true;
                tile.UnitSizeHeight = 9;
                tile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                tile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_PARENT;
                tile.MainText = data.MainText;
                // Unlike ToolsMainListVBridge, this list never shows a sub text, whatever the
                // item's style.
                tile.GetElement("SubText1").Hide();
                if(tile.GetElement("MainImage") != null)
                {
                    ((FluxView)tile.GetElement("MainImage")).UnitSizeWidth = 1;
                }
                // An item whose Enable is false is bound as a disabled tile.
                tile.Disabled = !data.Enable;
            }
        }
    }
}
