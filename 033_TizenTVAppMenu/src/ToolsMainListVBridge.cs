/*
 * Binds tools menu entries to single-line text tiles and gives each group a title box with the
 * translated "SID_TOOLS" string. Data is held as groups in mDatas, either passed ready-made or
 * wrapped as one group. OnBindItemView sets up a tile only for valid indices. For items styled
 * "title.value" it also shows the selected option's value name as sub text; other styles hide the
 * sub text.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.App.Menu;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Network.Bluetooth;

namespace Tizen.TV.App.Menu
{
    // ToolsMainListVBridge
    public class ToolsMainListVBridge : ToolsListVBridgeBase
    {
        public ToolsMainListVBridge(global::System.Collections.Generic.List<global::System.Collections.Generic.List<ToolsItemData>> datas)
        {
            mDatas = datas;
        }

        /// <summary>
        /// A flat list becomes group 0.
        /// </summary>
        public ToolsMainListVBridge(global::System.Collections.Generic.List<ToolsItemData> datas)
        {
            mDatas = new List<List<ToolsItemData>>() { datas };
        }

        public override Component OnCreateGroupTitle(string titleType)
        {
            FSLogger.InfoC("titleType:" + titleType);
            // titleType is only logged: every group gets the same title box, with the translation
            // looked up each time one is created.
            return new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "ToolsMenuTitleBox",
                PointSize = 50,
                Text = Singleton<DataProvider>.GetInstance().GetTranslationStr("SID_TOOLS"),
                ThemeTextColorChip = "CC_Basic170",
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                UnitSizeHeight = 15,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                }
            };
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.InfoC($"OnBindItemView... groupIndex: {groupIndex}, itemIndex: {itemIndex},itemView:{itemView}");

            // Out-of-range indices leave the recycled view unchanged.
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return; // nothing to do...
            }

            var data = mDatas[groupIndex][itemIndex];
            TextTileSingleLine tile = itemView as TextTileSingleLine;
            if (tile != null)
            {
                // Group 1, item 0 gives the name "Item1-0".
                tile.Name = "Item" + groupIndex.ToString() + "-" + itemIndex.ToString();
                tile.Focusable = true;
                tile.UnitSizeHeight = 9;
                tile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                tile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_PARENT;
                tile.MainText = data.MainText;
                var subText1 = tile.GetElement("SubText1") as TextBox;
                if (subText1 != null)
                {
                    subText1.OverflowOption = 4;
                }
                // Only "title.value" items show a value next to the label. Every other style hides
                // the sub text.
                if (data.Style == "title.value")
                {
                    tile.GetElement("SubText1")?.Show();
                    // OptionSelectIndex must index into Options: a value of 1 shows the second
                    // option's OptionValueName.
                    tile.SubText1 = data.Options[data.OptionSelectIndex].OptionValueName;
                }
                else
                {
                    tile.GetElement("SubText1").Hide();
                }
                if (tile.GetElement("MainImage") != null)
                {
                    ((FluxView)tile.GetElement("MainImage")).UnitSizeWidth = 1;
                }
                FSLogger.InfoC("");
                // An item whose Enable is false is bound as a disabled tile.
                tile.Disabled = !data.Enable;
            }
        }
    }
}
