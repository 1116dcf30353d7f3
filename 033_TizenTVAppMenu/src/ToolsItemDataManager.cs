/*
 * Builds the list of tools-menu entries from DataProvider. InitToolsItemList walks the sub-items
 * of "toolsmenu" and skips hidden ones, as well as Picture Demo when the demo setting is 0. It
 * gives each kept item a sequential Index and has FillToolsItemDataList load its label, enable
 * flag and styles. Items in a value style also get their visible options, parsed from a delimited
 * string, with the current value's position recorded. UpdataShowItemList writes an item back at
 * its Index, so it depends on a list from an earlier InitToolsItemList call.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;

namespace Tizen.TV.App.Menu
{
    public class ToolsItemData
    {
        public string ID { get; set; } = "";

        public string UIStyle { get; set; } = "";

        public string Style { get; set; } = "";

        public string Type { get; set; } = "C_TextTileSingleLine_03";

        public string MainText { get; set; } = "";

        public string Parent { get; set; } = "";

        public bool Enable { get; set; } = true;

        public ToolsItemData(int itemIndex)
        {
            Index = itemIndex;
        }

        public int Index { get; set; }

        /// <summary>
        /// Stays null unless the item's Style is "title.value" or "title.long.value".
        /// </summary>
        public List<Option> Options { get; set; } = null;

        /// <summary>
        /// The selected item's position in Options, counting visible options only.
        /// </summary>
        public int OptionSelectIndex { get; set; } = 0;
    }

    public class Option
    {
        public string OptionValue = "0";

        public string OptionValueName = "";
    }

    public class ToolsItemDataManager
    {
        /// <summary>
        /// Backing field for Instance, created on the first Instance access and reused afterwards.
        /// </summary>
        public static ToolsItemDataManager dataInstance = null;

        private List<ToolsItemData> toolsItemDataList = null;
        public Dictionary<string, List<string>> OptionMap { set; get; }

        public static ToolsItemDataManager Instance
        {
            get
            {
                FSLogger.InfoC("");
                if (dataInstance == null)
                    dataInstance = new ToolsItemDataManager();
                return dataInstance;
            }
        }

        public List<ToolsItemData> InitToolsItemList()
        {
            FSLogger.InfoC("InitToolsItemList Start");
            // Each call replaces the previous list, and indices start again from 0.
            toolsItemDataList = new List<ToolsItemData>();
            List<string> subItemsList = DataProvider.GetInstance().GetSubItemList("toolsmenu");
            // The index advances only for items that are kept, so each item's Index equals its
            // position in the returned list.
            int index = 0;
            foreach (string tempItemId in subItemsList)
            {
                string strRetval = "";
                string strRetval2 = "";

                if (false == DataProvider.GetInstance().GetItemVisible(tempItemId))
                {
                    FSLogger.InfoC("invisible item : '" + tempItemId + "'");
                    continue;
                }

                // if Demo is All, we do not use Picture Demo
                if (tempItemId == "tools-picture-demo")
                {
                    bool visible = DataProvider.GetInstance().GetItemVisible("tools-demo");
                    // The second ref argument receives the value. Picture Demo is dropped only
                    // when "tools-demo" is itself visible and its value is "0".
                    DataProvider.GetInstance().GetItemValue("tools-demo", ref strRetval, ref strRetval2);
                    if (visible && strRetval2 == "0")
                    {
                        FSLogger.InfoC("Demo is All, hide Picture Demo.");
                        continue;
                    }
                }

                ToolsItemData toolsItemData = new ToolsItemData(index++);
                {
                    toolsItemData.ID = tempItemId;
                    toolsItemData.Parent = "toolsmenu";

                    FillToolsItemDataList(ref toolsItemData);
                    toolsItemDataList.Add(toolsItemData);

                    FSLogger.InfoC("tools visible item : " + toolsItemData.ID);
                }
            }

            FSLogger.InfoC("InitToolsItemList End");
            return toolsItemDataList;
        }

        public void FillToolsItemDataList(ref ToolsItemData toolsItemData)
        {
            // An item without an ID keeps all its default values and gets no options.
            if (string.IsNullOrEmpty(toolsItemData.ID))
            {
                return;
            }

            string label = "";
            DataProvider.GetInstance().GetItemDisplayName(toolsItemData.ID, ref label);
            toolsItemData.MainText = label;

            // if off, disable option change events.
            toolsItemData.Enable = DataProvider.GetInstance().GetItemEnable(toolsItemData.ID, true);

            string strUIStyle = "";
            DataProvider.GetInstance().GetItemSettingsUIStyle(toolsItemData.ID, ref strUIStyle);
            toolsItemData.UIStyle = strUIStyle;

            string strStyle = "";
            DataProvider.GetInstance().GetItemStyle(toolsItemData.ID, ref strStyle);
            toolsItemData.Style = strStyle;

            if (toolsItemData.Style == "title.value" || toolsItemData.Style == "title.long.value")
            {
                string strValueName = "";
                string strValue = "";

                // update the current value
                DataProvider.GetInstance().GetItemValue(toolsItemData.ID, ref strValueName, ref strValue);
                FSLogger.InfoC("strValueName:" + strValueName + ",strValue:" + strValue);

                List<Option> oplist = new List<Option>();

                string originalText = DataProvider.GetInstance().GetItemDataListByString(toolsItemData.ID);
                string[] delimiters = new string[] { "//", "==" };
                FSLogger.InfoC("Original text: '" + originalText + "'");
                // The list string is split on both "//" and "==" with empty pieces dropped, giving
                // alternating value and name entries. For example, "0==Off//1==On" becomes
                // ["0","Off","1","On"].
                string[] words = originalText.Split(delimiters, global::System.StringSplitOptions.RemoveEmptyEntries);
                FSLogger.InfoC($"words.Length: '{words.Length}'");
                // Reads the pieces in pairs, stopping at Length-1 so that an odd final piece is
                // ignored. The example gives the options (0,Off) and (1,On).
                for (int i = 0; i < words.Length - 1; i += 2)
                {
                    FSLogger.InfoC($"words[{i}]: '{words[i]}', words[{i+1}]: '{words[i+1]}'");
                    if (true == DataProvider.GetInstance().GetSubListItemVisible(toolsItemData.ID, words[i]))
                    {
                        Option op = new Option();
                        op.OptionValue = words[i];
                        op.OptionValueName = words[i + 1];
                        FSLogger.InfoC("op.OptionValue:" + op.OptionValue + ",op.OptionValueName:" + op.OptionValueName);
                        if (op.OptionValue == strValue)
                        {
                            // The count taken before Add is the option's position among visible
                            // options. For example, if value "0" is hidden and "1" is visible and
                            // current, the index is 0. If no visible option matches, the default 0
                            // remains.
                            toolsItemData.OptionSelectIndex = oplist.Count;
                            FSLogger.InfoC($"OptionSelectIndex:{toolsItemData.OptionSelectIndex}");
                        }

                        oplist.Add(op);
                    }
                }

                toolsItemData.Options = oplist;
            }
        }

        public void UpdataShowItemList(ToolsItemData data)
        {
            // Needs InitToolsItemList to have run, and data.Index must lie within the list.
            // Otherwise the list access throws.
            toolsItemDataList[data.Index] = data;
        }
    }
}
