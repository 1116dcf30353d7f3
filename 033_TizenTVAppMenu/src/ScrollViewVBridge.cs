/*
 * Feeds a scroll view from a two-level list of NSTileViewModel, outer list as groups and inner
 * lists as items. Every item view is a ScrollItemWrapper. Binding pushes the model into the
 * wrapper, then calls the optional OnBindItemCallBack. Item flags, scroll types and unbindability
 * come from public delegates set by the owner. Reset, InsertItem, UpdateItem and RemoveItem change
 * mDatas first and then raise the matching Notify call, so the view re-reads counts and rebinds
 * against the new state.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Application.Utility;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Bnr;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.Settings;
using static Tizen.TV.Service.Settings.TimeUtil;

namespace Tizen.TV.App.Menu
{
    // ScrollViewVBridge
    internal class ScrollViewVBridge : ScrollViewBridge
    {
        /// <summary>
        /// Called by GetItemFlagsAt for valid indices without a null check, so it must be assigned
        /// before the view asks for flags.
        /// </summary>
        public Func<int, int, Tizen.TV.FLUX.Component.Extension.NListBridge.ItemFlags> GetItemFlag;
        public Func<int, int, ScrollTypes> GetScrollTypes;
        /// <summary>
        /// Called by IsItemUnbindable for any index, with no null check or range check.
        /// </summary>
        public Func<int, int, bool> GetIsItemUnbindable;
        /// <summary>
        /// Receives group, item and the wrapper after BindData has filled it. It may stay null.
        /// </summary>
        public Func<int, int, ScrollItemWrapper, bool> OnBindItemCallBack;
        /// <summary>
        /// Outer list holds groups and each inner list holds that group's tiles, in display order.
        /// </summary>
        protected global::System.Collections.Generic.List<global::System.Collections.Generic.List<NSTileViewModel>> mDatas;

        // constructor
        public ScrollViewVBridge(List<NSTileViewModel> datas)
        {
            // A flat list is wrapped as the single group 0.
            mDatas = new List<List<NSTileViewModel>>() { datas };
        }

        public ScrollViewVBridge(List<List<NSTileViewModel>> datas)
        {
            // The caller's list is stored by reference, so later Insert/Update/Remove calls change
            // that same list.
            mDatas = datas;
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            if (!IsGroupIndexValid(groupIndex) || !IsItemIndexValid(groupIndex, itemIndex))
            {
                return base.GetItemViewType(groupIndex, itemIndex);
            }

            // The view type is the tile's UIJson style, so views are pooled and reused per style.
            return mDatas[groupIndex][itemIndex].UIJson.Style.ToString();
        }

        public override ComponentBase OnCreateItem(string viewType)
        {
            // viewType is ignored: one wrapper class serves every style and adapts when BindData
            // runs.
            var scrollWrapper = new ScrollItemWrapper();

            return scrollWrapper;
        }

        public override void OnDestroyItem(ComponentBase itemView)
        {
            if (itemView != null)
            {
                itemView.Hide();
                itemView.Unparent();
                itemView.Dispose();
                // Clearing the parameter only affects this local copy of the reference.
                itemView = null;
            }
        }

        public override void OnBindItem(ComponentBase itemView, int groupIndex, int itemIndex)
        {
            if (!IsGroupIndexValid(groupIndex) || !IsItemIndexValid(groupIndex, itemIndex))
            {
                return;
            }

            (itemView as ScrollItemWrapper)?.BindData(mDatas[groupIndex][itemIndex]);

            // Runs after BindData so the callback sees the wrapper already holding this item's
            // model.
            if (OnBindItemCallBack != null)
            {
                OnBindItemCallBack((int)groupIndex, (int)itemIndex, (itemView as ScrollItemWrapper));
            }
        }

        public override void OnUnbindItem(string itemViewType, ComponentBase itemView)
        {
            (itemView as ScrollItemWrapper)?.UnBindData();
            // Relayout after unbinding so the emptied wrapper does not keep the old content's
            // layout.
            itemView.UpdateLayout();
        }

        public override bool OnUpdateItem(ComponentBase itemView, int groupIndex, int itemIndex)
        {
            if (!IsGroupIndexValid(groupIndex) || !IsItemIndexValid(groupIndex, itemIndex))
            {
                // Returning false reports that nothing was rebound for an out-of-range index.
                return false;
            }
            (itemView as ScrollItemWrapper)?.BindData(mDatas[groupIndex][itemIndex]);
            return true;
        }

        public override bool IsItemUnbindable(int groupIndex, int itemIndex)
        {
            return GetIsItemUnbindable(groupIndex, itemIndex);
        }

        public override Tizen.TV.FLUX.Component.Extension.NListBridge.ItemFlags GetItemFlagsAt(int groupIndex, int itemIndex)
        {
            if (!IsGroupIndexValid(groupIndex) || !IsItemIndexValid(groupIndex, itemIndex))
            {
                return Tizen.TV.FLUX.Component.Extension.NListBridge.ItemFlags.NONE;
            }

            return GetItemFlag(groupIndex, itemIndex);
        }

        public override ScrollTypes GetScrollType(int groupIndex, int itemIndex)
        {
            if (GetScrollTypes != null)
            {
                return GetScrollTypes(groupIndex, itemIndex);
            }

            // Without a delegate every item reports no scroll behaviour.
            return ScrollTypes.NONE;
        }

        public override int GetUnitOffset(int groupIndex, int itemIndex)
        {
            return 0;
        }

        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            // Item size comes from the model's wrapper dimensions. Indices are not checked here,
            // so they must be valid.
            return new UnitSize(mDatas[groupIndex][itemIndex].UIJson.WrapperWidth, mDatas[groupIndex][itemIndex].UIJson.WrapperHeight);
        }

        public override int GetGroupCount()
        {
            if (mDatas == null)
            {
                // A null mDatas yields zero groups.
                return 0;
            }

            return mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            if (!IsGroupIndexValid(groupIndex))
            {
                return 0;
            }

            return mDatas[groupIndex].Count;
        }

        /// <summary>
        /// Converts (group, item) into a position across all groups. With groups of 3 and 4 items,
        /// (1, 2) gives 3 + 2 = 5. Invalid earlier groups count as 0, and itemIndex is added
        /// unchecked.
        /// </summary>
        public int GetIndexOfAll(int groupIndex, int itemIndex)
        {
            int groupCount = 0;

            if (groupIndex > 0)
            {
                for (int i = 0; i < groupIndex; i++)
                {
                    groupCount += GetItemCount(i);
                }
            }

            groupCount += itemIndex;

            return groupCount;
        }

        public void Reset(List<NSTileViewModel> datas, bool recycleEnabled = true)
        {
            if (mDatas == null)
            {
                mDatas = new List<List<NSTileViewModel>>() { datas };
            }
            else
            {
                // The existing outer list is emptied and reused, so anyone else holding it sees a
                // single group afterwards.
                mDatas.Clear();
                mDatas.Add(datas);
            }

            // recycleEnabled is forwarded so the view can decide whether to reuse existing item
            // views.
            NotifyDataReset(recycleEnabled);
        }
        public void Reset(List<List<NSTileViewModel>> datas, bool recycleEnabled = true)
        {
            // Replaces the reference outright. The previous outer list is no longer touched.
            mDatas = datas;
            NotifyDataReset(recycleEnabled);
        }

        /// <summary>
        /// Insert following items
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        /// <param name="data">page's data</param>
        public void InsertItem(int groupIndex, int itemIndex, NSTileViewModel data)
        {
            FSLogger.InfoC("InsertItem Start! groupIndex: %d1, itemIndex: %d2", groupIndex, itemIndex);
            // Only the next group index is accepted: with 2 groups, groupIndex 2 appends an empty
            // group and announces it before the item. groupIndex 3 is silently ignored.
            if (!IsGroupIndexValid(groupIndex))
            {
                if(groupIndex == mDatas.Count)
                {
                    mDatas.Add(new List<NSTileViewModel>());
                    NotifyGroupInserted(groupIndex, 1);
                }
                else
                {
                    return;
                }
            }

            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                // itemIndex equal to the count means append: in a 3-item group, index 3 falls
                // through and is inserted last. Larger indices are dropped.
                if (itemIndex == mDatas[groupIndex].Count)
                {

                }
                else
                {
                    return;
                }
            }

            FSLogger.InfoC("MenuID: %s1", data.MenuID);
            // List.Insert shifts the later items up by one, and the notification tells the view to
            // do the same.
            mDatas[groupIndex].Insert(itemIndex, data);
            NotifyDataInserted(groupIndex, itemIndex, 1, false, false);
            FSLogger.InfoC("InsertItem End!");
        }

        /// <summary>
        /// Update item following index
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        /// <param name="data">page's data</param>
        public void UpdateItem(int groupIndex, int itemIndex, NSTileViewModel data)
        {
            FSLogger.InfoC("UpdateItem Start! groupIndex: %d1, itemIndex: %d2", groupIndex, itemIndex);
            if (!IsGroupIndexValid(groupIndex) || !IsItemIndexValid(groupIndex, itemIndex))
            {
                return;
            }

            FSLogger.InfoC("MenuID: %s1 -> %s2", mDatas[groupIndex][itemIndex].MenuID, data.MenuID);
            // Replaces in place, so the item count is unchanged and only that one position is
            // re-bound.
            mDatas[groupIndex][itemIndex] = data;
            NotifyDataChanged(groupIndex, itemIndex, 1);
            FSLogger.InfoC("UpdateItem End");
        }

        /// <summary>
        /// Remove item following index
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        public void RemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.InfoC("RemoveItem Start! groupIndex: %d1, itemIndex: %d2", groupIndex, itemIndex);
            if (!IsGroupIndexValid(groupIndex) || !IsItemIndexValid(groupIndex, itemIndex))
            {
                return;
            }

            FSLogger.InfoC("MenuID: %s1", mDatas[groupIndex][itemIndex].MenuID);
            // Later items move down one position. Indices held for them elsewhere become off by
            // one.
            mDatas[groupIndex].RemoveAt(itemIndex);
            NotifyDataRemoved(groupIndex, itemIndex, 1, true);
            FSLogger.InfoC("RemoveItem End");
        }

        /// <summary>
        /// Check index valid for Datas
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <returns>true if group index valid</returns>
        private bool IsGroupIndexValid(int groupIndex)
        {
            // as input group index is less than zero.
            if (groupIndex < 0)
            {
                // Valid group indices run from 0 to mDatas.Count - 1.
                return false;
            }

            // as input group index is greater than number of group.
            if (groupIndex >= mDatas.Count)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check index valid for Datas
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        /// <returns>true if both of group & item index valid</returns>
        private bool IsItemIndexValid(int groupIndex, int itemIndex)
        {
            // The item check includes the group check, so it is enough before indexing
            // mDatas[groupIndex][itemIndex].
            if (!IsGroupIndexValid(groupIndex))
            {
                return false;
            }

            // as groupIndex valid, now check itemIndex
            if (itemIndex < 0)
            {
                return false;
            }

            // Valid item indices run from 0 to that group's Count - 1.
            if (itemIndex >= mDatas[groupIndex].Count)
            {
                return false;
            }

            return true;
        }
    }
}
