/*
 * A grouped data source for the FLUX list component. Items are kept as a list of groups, each a
 * list of ToolsItemData, and the list asks this bridge for counts, view types and dividers. Each
 * mutator checks its indexes first and does nothing when they are out of range. On success it
 * raises the matching Notify call so the list refreshes only the changed span. mDatas stays null
 * until ResetData runs, and the count queries treat null as zero groups.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSLogger;
namespace Tizen.TV.App.Menu
{
    public class ToolsListVBridgeBase : Bridge
    {
        /// <summary>
        /// The outer list holds groups and each inner list holds items. It is null until ResetData
        /// supplies data and is set back to null by Clear.
        /// </summary>
        protected List<List<ToolsItemData>> mDatas;

        internal bool GroupDividerEnabled
        {
            get;
            set;
        }
        internal bool ItemDividerEnabled
        {
            get;
            set;
        } = true;

        public void Clear()
        {
            ClearData(false);
            mDatas = null;
        }

        public override FLUX.Component.Component OnCreateItemView(string viewType)
        {
            InfoC("viewType:" + viewType);
            // A tile is built only for this type. Any other Type read from item data gets null.
            if (viewType == "C_TextTileSingleLine_03")
            {
                FLUX.Component.Component component = new TextTileSingleLine("C_TextTileSingleLine_03", isShortenText: true);
                InfoC($"OnCreateViewHolder... viewType: {viewType} viewID: {component?.ID}");
                return component;
            }
            else
            {
                return null;
            }
        }
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            InfoC($"GetItemViewType:{groupIndex}{itemIndex}");
            // There is no index check here, so both indexes must lie within the counts this bridge
            // reports.
            return mDatas[groupIndex][itemIndex].Type;
        }
        public override void OnDestroyItemView(FLUX.Component.Component tile)
        {
            InfoC($"OnDestroyViewHolder... viewID: {tile?.ID}");
            tile?.Dispose();
        }

        /// <summary>
        /// Every inner group and then the outer list are cleared in place, so lists the caller
        /// passed to ResetData are emptied too. The notify argument decides whether NotifyDataReset
        /// is raised.
        /// </summary>
        protected void ClearData(bool notify)
        {
            if (mDatas == null)
            {
                return;
            }
            for (int i = 0; i < mDatas.Count; i++)
            {
                mDatas[i].Clear();
            }
            mDatas.Clear();
            if (notify)
            {
                NotifyDataReset();
            }
        }
        public override int GetGroupCount()
        {
            if (mDatas == null)
            {
                return 0;
            }
            return mDatas.Count;
        }
        public override int GetItemCount(int groupIndex)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return 0;
            }
            return (mDatas[groupIndex]).Count;
        }
        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {

        }
        public override bool IsNeedGroupDivider(int groupIndex)
        {
            return GroupDividerEnabled;
        }
        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            // Any item of a valid group follows ItemDividerEnabled, which defaults to true.
            // itemIndex is not checked.
            if (!IsValidGroupIndex(groupIndex))
            {
                return false;
            }
            return ItemDividerEnabled;
        }


        internal ToolsItemData GetData(int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return null;
            }
            return mDatas[groupIndex][itemIndex];
        }
        /// <summary>
        /// Appends to an existing group only. It cannot create a group, so with no groups the item
        /// is dropped.
        /// </summary>
        internal void AddData(int groupIndex, ToolsItemData data)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return;
            }
            mDatas[groupIndex].Add(data);
            NotifyDataAdded(groupIndex, 1);
        }

        internal void AddData(int groupIndex, List<ToolsItemData> datas)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return;
            }
            mDatas[groupIndex].AddRange(datas);
            NotifyDataAdded(groupIndex, datas.Count);
        }

        internal void InsertData(int groupIndex, int itemIndex, ToolsItemData data)
        {
            // itemIndex must name an existing item, so an insert at the end (index equal to the
            // count) is rejected.
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }
            mDatas[groupIndex].Insert(itemIndex, data);
            NotifyDataInserted(groupIndex, itemIndex, true);
        }
        internal void RemoveData(int groupIndex, int fromIndex, int removeNum)
        {
            // With 5 items, fromIndex 3 and removeNum 2 removes items 3 and 4. removeNum 3 gives 6
            // > 5, so nothing is removed.
            if (!IsValidItemIndex(groupIndex, fromIndex) || (fromIndex + removeNum > GetItemCount(groupIndex)))
            {
                return;
            }
            mDatas[groupIndex].RemoveRange(fromIndex, removeNum);
            NotifyDataRemoved(groupIndex, fromIndex, removeNum);
        }
        internal void ResetData(List<List<ToolsItemData>> datas)
        {
            ClearData(false);
            mDatas = datas;
            NotifyDataReset();
        }
        internal void ResetData(List<ToolsItemData> datas)
        {
            ClearData(false);
            // ClearData leaves the outer list empty but not null, so the new list becomes group 0.
            // A fresh outer list is made only when none existed.
            if (mDatas == null)
            {
                mDatas = new List<List<ToolsItemData>>();
            }
            InfoC($"ResetData");
            mDatas.Add(datas);
            NotifyDataReset();
        }
        internal void ClearData()
        {
            ClearData(true);
        }

        protected bool IsValidGroupIndex(int groupIndex)
        {
            if (groupIndex >= 0 && groupIndex < GetGroupCount())
            {
                return true;
            }
            return false;
        }
        protected bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            // Group validity is checked through GetItemCount, which returns 0 for a bad group, so
            // any itemIndex then fails.
            if (itemIndex >= 0 && itemIndex < GetItemCount(groupIndex))
            {
                return true;
            }
            return false;
        }
    }
}
