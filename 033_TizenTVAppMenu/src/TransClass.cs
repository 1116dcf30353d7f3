/*
 * Converts menu data between three forms with stateless static methods: a MenuItemData record
 * becomes a MenuDataNode, a MenuDataNode becomes an NSTile whose fields are split into a
 * MenuItemUIData and a MenuItemHelpData, and a list of NSTile becomes a list of NSTileViewModel. A
 * caller can chain TransMenuItemDataToMenuDataNode and then TransMenuDataNodeToNSTile to turn an
 * item into a tile.
 */
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.App.Menu
{
    class TransClass
    {
        /// <summary>
        /// Makes one view model per tile and keeps the input order, so an empty list gives an empty
        /// list.
        /// </summary>
        public static List<NSTileViewModel>  TransList(List<NSTile> tileList)
        {
            var nSTileViewModelList = new List<NSTileViewModel>();
            foreach (NSTile nSTile in tileList)
            {
                nSTileViewModelList.Add(new NSTileViewModel(nSTile));
            }
            return nSTileViewModelList;
        }

        public static NSTile TransMenuDataNodeToNSTile(MenuDataNode node)
        {
            // The range values come from the node's d-prefixed properties, and the pin flag is
            // true only when iNeedPin is exactly 1, so a value of 2 gives false. The display name
            // goes both to the tile constructor and into the UI data, while strCategory is not
            // copied into the tile.
            NSTile tile = new NSTile(node.strCurrentMenuID, node.strParentMenuID, node.strDisplayName, node.depth, new MenuItemUIData
            {
                strUIStyle = node.strUIStyle,
                strSelectStyle = node.strSelectStyle,
                strDisplayName = node.strDisplayName,
                fMinValue = node.dMinValue,
                fMaxValue = node.dMaxValue,
                fStepValue = node.dStepValue,
                strItemValue = node.strItemValue,
                strItemDisplayValue = node.strItemDisplayValue,
                bVisible = node.bVisible,
                bDynamicVisible = node.bDynamicVisible,
                bEnable = node.bEnable,
                nGroupId = node.iGroupID,
                bFlagPin = node.iNeedPin == 1 ? true : false
            }, new MenuItemHelpData
            {
                strHelpStyle = node.strHelpStyle,
                strHelpText = node.strHelpText,
                strHelpImagePath = node.strHelpImagePath,
                strDescription = node.strDescription,
                strDescriptionImage = node.strDescriptionImage
            });
            return tile;
        }

        /// <summary>
        /// The parent ID and depth come from the caller, not from the item, and sequence is 0
        /// unless given.
        /// </summary>
        public static MenuDataNode TransMenuItemDataToMenuDataNode(MenuItemData item, string parentMenuID, int itemDepth, int sequence = 0)
        {
            var strDisplayName = item.UIData.strDisplayName;
            var bVisible = item.UIData.bVisible;
            var strCurrentMenuID = item.strMenuID;
            var strParentMenuID = parentMenuID;
            var strHelpStyle = item.helpData.strHelpStyle;
            var strHelpText = item.helpData.strHelpText;
            var strHelpImagePath = item.helpData.strHelpImagePath;

            // These strings become empty when null, as do category and description image further
            // down, while display name, the IDs and the three help fields are copied even when
            // null.
            var strUIStyle = item.UIData.strUIStyle ?? string.Empty;
            var strSelectStyle = item.UIData.strSelectStyle ?? string.Empty;
            var strDescription = item.helpData.strDescription ?? string.Empty;
            var strItemValue = item.UIData.strItemValue ?? string.Empty;
            var strItemDisplayValue = item.UIData.strItemDisplayValue ?? string.Empty;

            var bDynamicVisible = item.UIData.bDynamicVisible;
            var bEnable = item.UIData.bEnable;
            var depth = itemDepth;
            double dMinValue = item.UIData.fMinValue;
            double dMaxValue = item.UIData.fMaxValue;
            double dStepValue = item.UIData.fStepValue;
            var strCategory = item.strCategory ?? string.Empty;

            var strDescriptionImage = item.helpData.strDescriptionImage ?? string.Empty;
            var iGroupID = item.UIData.nGroupId;
            // Stores the pin flag as 1 or 0, the same encoding TransMenuDataNodeToNSTile reads
            // back as true only for 1.
            var iNeedPin = item.UIData.bFlagPin? 1 : 0;
            var node = new MenuDataNode(strDisplayName,
                bVisible,
                strCurrentMenuID,
                strParentMenuID,
                strHelpStyle,
                strHelpText,
                strHelpImagePath,
                iGroupID,
                strUIStyle,
                strSelectStyle,
                strDescription,
                strItemValue,
                strItemDisplayValue,
                bDynamicVisible,
                bEnable,
                depth,
                dMinValue,
                dMaxValue,
                dStepValue,
                strCategory,
                sequence,
                iNeedPin,
                strDescriptionImage);
            
            
            return node;
        }
    }
}
