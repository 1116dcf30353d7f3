/*
 * Feeds a grouped list view with storage devices, one single-line text tile per device. Rows are
 * held as a list of groups, each a list of row objects. The view asks for group and item counts,
 * creates tiles, and binds each tile from the row at its group and item index. When a selection
 * size is given, binding disables every device whose free space, scaled by 1024, is smaller than
 * that size. ResetData swaps in a new single group and keeps the selection size.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using TextResources;
using Tizen.NUI.BaseComponents;

    namespace Tizen.TV.Service.MyContents
    {
        public class DeviceListBridge : Bridge
        {
            /// <summary>
            /// The outer list holds the groups and the inner lists hold the rows; rows are expected
            /// to be MCDeviceModel, and any other row is skipped at bind time.
            /// </summary>
            List<List<object>> mDatas = null;
            /// <summary>
            /// The size the user picked, compared with AvailableSize * 1024; it stays 0 with the
            /// grouped constructor, so no device with zero or more free space is disabled.
            /// </summary>
            long totalSize = 0;

            public DeviceListBridge(List<List<object>> datas)
            {
                // The caller's list is stored by reference, so changes the caller later makes to
                // it show up in the view.
                mDatas = datas;
            }

            public DeviceListBridge(List<object> lists, long selectSize)
            {
                MCLogger.E("selectSize = " + selectSize, MCDefines.MC_LOG_PARAM);
                // Example: with selectSize 3,000,000, a device with AvailableSize 2048 gives 2048
                // * 1024 = 2,097,152, so that row is bound disabled.
                mDatas = new List<List<object>>() { lists };
                totalSize = selectSize;
            }

            public void ResetData(List<object> lists)
            {
                MCLogger.E("", MCDefines.MC_LOG_PARAM);
                mDatas = new List<List<object>>() { lists };
                // totalSize is kept, so rows bound after the reset are still checked against the
                // earlier selection size.
                NotifyDataReset(true);
            }

            public override Component OnCreateItemView(string viewType)
            {
                // viewType is ignored, so every row gets the same tile style.
                TextTileSingleLine tile = new TextTileSingleLine("C_TextTileSingleLine_03", true);
                tile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalValue;
                tile.UnitSizeHeight = MCOSDDefines.POPUP_RIGHT_ITEM_HEIGHT;
                tile.Focusable = true;
                return tile;
            }

            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                MCLogger.E("groupIndex = " + groupIndex + ", itemIndex = " + itemIndex,
                        MCDefines.MC_LOG_PARAM);
                if (itemView == null)
                {
                    MCLogger.E("itemView is null, return", MCDefines.MC_LOG_PARAM);
                    return;
                }
                // The row is read from the group that groupIndex names; constructors that take a
                // flat list build exactly one group.
                object obj = this.mDatas[groupIndex][itemIndex];
                MCDeviceModel device = obj as MCDeviceModel;
                if (device == null)
                {
                    MCLogger.E("device is null, return", MCDefines.MC_LOG_PARAM);
                    return;
                }

                TextTileSingleLine textItemView = itemView as TextTileSingleLine;
                if (textItemView == null)
                {
                    MCLogger.E("textItemView is null, return", MCDefines.MC_LOG_PARAM);
                    return;
                }
                textItemView.Name = "DeviceListItem " + itemIndex;
                // The null-conditional call skips hiding when the tile has no element with this
                // name.
                View mainImage = textItemView.GetElement("MainImage");
                mainImage?.Hide();
                textItemView.MainText = device.DisplayName;
                textItemView.SubText1 = MCUtility.GetInstance().ConvertSizeToText(device.AvailableSize * 1024)
                        + " " + TextResources.TextResources.Resources.COM_TV_SID_AVAILABLE_UPPER;
                MCLogger.E("list item obj.MainText: " + textItemView.MainText, MCDefines.MC_LOG_PARAM);
                MCLogger.E("list item device available size obj.SubText1: " + textItemView.SubText1,
                        MCDefines.MC_LOG_PARAM);
                // The comparison is strict, so a selection exactly equal to the scaled free space
                // still fits and leaves the row enabled. The else branch clears Disabled so that a
                // tile disabled by an earlier bind does not keep that state.
                if (totalSize > device.AvailableSize * 1024)
                {
                    textItemView.Disabled = true;
                    MCLogger.E("select size is larger then available size, state is disabled",
                            MCDefines.MC_LOG_PARAM);
                }
                else
                {
                    textItemView.Disabled = false;
                    MCLogger.E("select size is in available size, state is enable",
                            MCDefines.MC_LOG_PARAM);
                }
                MCLogger.E("end", MCDefines.MC_LOG_PARAM);
            }

            public override int GetGroupCount()
            {
                return this.mDatas.Count;
            }

            public override int GetItemCount(int groupIndex)
            {
                return this.mDatas[groupIndex].Count;
            }

            public object GetData(int groupIndex, int itemIndex)
            {
                MCLogger.E("groupIndex = " + groupIndex + ", itemIndex = " + itemIndex,
                        MCDefines.MC_LOG_PARAM);
                // Only negative indices become null; an index past the end of either list makes
                // the List indexer throw ArgumentOutOfRangeException.
                if (groupIndex < 0 || itemIndex < 0)
                {
                    MCLogger.E("invalid index", MCDefines.MC_LOG_PARAM);
                    return null;
                }
                object obj = this.mDatas[groupIndex][itemIndex];
                return obj;
            }

            public override void OnDestroyItemView(Component tile)
            {
                if (tile != null)
                {
                    tile.Dispose();
                    tile = null;
                }
            }
        }
    }
