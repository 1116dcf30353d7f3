/*
 * Adapts a list of groups, each a list of NSTileViewModel items, to the NListBridge callbacks a
 * list component uses to count, size, create, bind and recycle item views. All item data lives in
 * mDatas, indexed first by group and then by item. Most index-taking callbacks check indices
 * through IsItemIndexValid or IsGroupIndexValid and return a neutral value when out of range. The
 * public mutators change mDatas first and then call the matching Notify method so the list queries
 * the bridge again. Item views are ComponentWrapper instances whose mouse events go to
 * OnItemMouseEvent, which tracks the hovered item and delays HoverOut with a timer so that moving
 * between items reports HoverChanged.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class NlistVBridge : NListBridge
    {
        /// <summary>
        /// Invoked by OnBindItemView after the item's data is bound and sized; its bool result is
        /// ignored.
        /// </summary>
        public Func<int, int, bool> BindItemCallBack;
        /// <summary>
        /// GetItemFlagsAt forwards to this delegate and returns 0 when it is not set.
        /// </summary>
        public Func<int, int, ItemFlags> GetItemFlag;
        /// <summary>
        /// Receives the HoverIn, HoverChanged, HoverOut and PrimaryClick reports built in
        /// OnItemMouseEvent and the leave timer tick.
        /// </summary>
        public Action<ListMouseEventArgs> ListMouseEvent;

        /// <summary>
        /// Set only by the three-argument constructor and Reset overload; group and item counts
        /// come from mDatas alone.
        /// </summary>
        protected List<NSTileViewModel> groupDatas;
        /// <summary>
        /// Outer index is the group index and inner index is the item index; GetGroupCount returns
        /// 0 when this is null.
        /// </summary>
        protected List<List<NSTileViewModel>> mDatas;

        /// <summary>
        /// Item last reported as hovered; null means no item is hovered, which decides between
        /// HoverIn and HoverChanged on the next hover.
        /// </summary>
        private ComponentWrapper currentHoveredChild;
        /// <summary>
        /// Created on the first Leave event and reused afterwards; it delays HoverOut so a quick
        /// move to another item can cancel it.
        /// </summary>
        private global::Tizen.NUI.Timer mouseLeaveEventTimer;


        /// <summary>
        /// Returns null instead of throwing when either index is out of range.
        /// </summary>
        public NSTileViewModel GetItemData(int groupIndex, int itemIndex)
        {
            FSLogger.InfoC("GetItemData. groupIndex: %d1, itemIndex: %d2", groupIndex, itemIndex);
            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return null;
            }

            return mDatas[groupIndex][itemIndex];
        }

        /// <summary>
        /// Wraps a flat list as the single group 0.
        /// </summary>
        public NlistVBridge(List<NSTileViewModel> datas)
        {
            mDatas = new List<List<NSTileViewModel>>
            {
                datas
            };
        }
        /// <summary>
        /// The outer list is stored as given, not copied, so later changes the caller makes to it
        /// show through here.
        /// </summary>
        public NlistVBridge(List<List<NSTileViewModel>> datas)
        {
            mDatas = datas;
            FSLogger.InfoC("OnUpdateItemView Start" + mDatas.Count.ToString());
        }
        public NlistVBridge(List<NSTileViewModel> groups, List<List<NSTileViewModel>> items)
        {
            this.groupDatas = groups;
            this.mDatas = items;
        }

        /// <summary>
        /// Items whose UIJson.Style is equal get the same view type string; out-of-range indices
        /// defer to the base implementation.
        /// </summary>
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return base.GetItemViewType(groupIndex, itemIndex);
            }

            return mDatas[groupIndex][itemIndex].UIJson.Style.ToString();
        }

        /// <summary>
        /// viewType is not used: every view is a ComponentWrapper, and its mouse events are routed
        /// to OnItemMouseEvent so hover state is tracked across all items.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            FSLogger.InfoC("OnCreateItemView");
            var child = new ComponentWrapper();
            child.ItemMouseEvent = OnItemMouseEvent;
            return child;
        }

        /// <summary>
        /// The wrapper's own teardown runs before the component is disposed and the reference is
        /// cleared.
        /// </summary>
        public override void OnDestroyItemView(Component itemView)
        {
            FSLogger.InfoC("OnDestroyItemView");
            (itemView as ComponentWrapper)?.DestroyWrapper();
            EraseUtil.DisposeAndEraseComponent<Component>(ref itemView);
        }

        /// <summary>
        /// Returns false for an invalid index without touching the view; otherwise binds the item's
        /// model and calls SizeChanged so the list picks up the new size.
        /// </summary>
        public override bool OnUpdateItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.InfoC("OnUpdateItemView (%d1, %d2) Start", groupIndex, itemIndex);
            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return false;
            }
            (itemView as ComponentWrapper)?.BindData(mDatas[groupIndex][itemIndex]);
            SizeChanged(itemView);
            FSLogger.InfoC("OnUpdateItemView (%d1, %d2) End", groupIndex, itemIndex);
            return true;
        }

        /// <summary>
        /// Dictionary.Add throws if any of these four keys is already in propertyMap, so the map is
        /// expected to arrive without them.
        /// </summary>
        public override void GetItemDividerProperty(int groupIndex, int itemIndex, Dictionary<string, object> propertyMap)
        {
            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return;
            }
            propertyMap.Add("UnitSizeWidth", mDatas[groupIndex][itemIndex].UIJson.WrapperWidth);
            propertyMap.Add("UnitPadding", new global::Tizen.NUI.Extents(1, 1, 0, 0));
            propertyMap.Add("MainColorChip", "CC_Basic110");
            propertyMap.Add("SubColorChip", "CC_Basic110");
        }

        /// <summary>
        /// Same binding as OnUpdateItemView, followed by BindItemCallBack so outside code can react
        /// once the view shows the item at (groupIndex, itemIndex).
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.InfoC($"OnBindItemView Start {groupIndex} {itemIndex}");
            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return;
            }

            (itemView as ComponentWrapper)?.BindData(mDatas[groupIndex][itemIndex]);
            SizeChanged(itemView);
            BindItemCallBack?.Invoke(groupIndex, itemIndex);
            FSLogger.InfoC("OnBindItemView End");
        }

        /// <summary>
        /// Clears the wrapper's data and then refreshes its layout before the view is kept for
        /// reuse.
        /// </summary>
        public override void OnUnBindItemView(string itemViewType, Component itemView)
        {
            FSLogger.InfoC("OnUnBindItemView Start");
            (itemView as ComponentWrapper)?.UnBindData();
            itemView.UpdateLayout();
            FSLogger.InfoC("OnUnBindItemView End");
        }
        /// <summary>
        /// Each group gets a rounded image box tinted with a setting-list background color chip.
        /// </summary>
        public override Component OnCreateGroupBackground()
        {
            var bg = new ImageBox()
            {
                RoundCornerEnabled = true,
                UnitCornerRadius = 2.0f
            };
            bg.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Setting_BG_ListGroup";
            return bg;
        }

        public override void OnDestroyGroupBackground(Component groupBg)
        {
            groupBg.Dispose();
        }

        /// <summary>
        /// Out-of-range items are reported as not focusable; otherwise the model's UIJson.Focusable
        /// decides.
        /// </summary>
        public override bool IsItemFocusable(int groupIndex, int itemIndex)
        {
            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return false;
            }

            FSLogger.InfoC("groupIndex: %d1, itemIndex: %d2, Focusable: %s1", 
                groupIndex, itemIndex, s1: mDatas[groupIndex][itemIndex].UIJson.Focusable.ToString());
            return mDatas[groupIndex][itemIndex].UIJson.Focusable;
        }

        /// <summary>
        /// Indexes mDatas directly without IsItemIndexValid, so callers must pass indices that are
        /// in range.
        /// </summary>
        public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            return mDatas[groupIndex][itemIndex].UIJson.WrapperWidth;
        }

        /// <summary>
        /// An invalid index yields a 0 by 0 size; otherwise the model's wrapper width and height
        /// are returned.
        /// </summary>
        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return new UnitSize(0,0);
            }

            FSLogger.InfoC("(%d1, %d2) [%s1] [%s2] (%d3, %d4)", groupIndex, itemIndex,
                mDatas[groupIndex][itemIndex].UIJson.WrapperWidth, mDatas[groupIndex][itemIndex].UIJson.WrapperHeight,
                s1: mDatas[groupIndex][itemIndex].MenuID, s2: FSLogger.GetEnumName(mDatas[groupIndex][itemIndex].UIJson.Style));

            return new UnitSize(mDatas[groupIndex][itemIndex].UIJson.WrapperWidth,
                mDatas[groupIndex][itemIndex].UIJson.WrapperHeight);
        }

        /// <summary>
        /// 0 means no flags when no GetItemFlag delegate is set.
        /// </summary>
        public override ItemFlags GetItemFlagsAt(int groupIndex, int itemIndex)
        {
            if (GetItemFlag == null)
            {
                return 0;
            }

            ItemFlags flag = GetItemFlag(groupIndex, itemIndex);
            FSLogger.InfoC("groupIndex: %d1, itemIndex: %d2, ItemFlag: %s1", groupIndex, itemIndex, s1: flag.ToString());
            return flag;
        }

        public override int GetGroupCount()
        {
            if (mDatas is null)
            {
                return 0;
            }

            FSLogger.InfoC("GroupCount: %d1", mDatas.Count);
            return mDatas.Count;
        }

        /// <summary>
        /// An invalid group index counts as an empty group.
        /// </summary>
        public override int GetItemCount(int groupIndex)
        {
            if (IsGroupIndexValid(groupIndex) == false)
            {
                return 0;
            }

            FSLogger.InfoC("Group %d1 ItemCount: %d2", groupIndex, mDatas[groupIndex].Count);
            return mDatas[groupIndex].Count;
        }

        /// <summary>
        /// Returns the 1-based position of an item across all groups: with groups of 3 and 4 items,
        /// (1, 2) gives 3 + 2 + 1 = 6 and (0, 0) gives 1.
        /// </summary>
        public int GetIndexOfAll(int groupIndex, int itemIndex)
        {
            int i = 0;

            if (groupIndex > 0)
            {
                for(int j = 0; j < groupIndex; j++)
                {
                    // GetItemCount returns 0 for an invalid group, so preceding groups that do not
                    // exist add nothing.
                    i += GetItemCount(j);
                }
            }

            i += itemIndex + 1;

            return i;
        }

        /// <summary>
        /// Replaces all groups with one group holding datas, then asks the list to rebuild.
        /// </summary>
        public void Reset(List<NSTileViewModel> datas, bool recycleEnabled = false)
        {
            FSLogger.InfoC("Reset Start");
            // This loop only logs the new items.
            if (datas != null && datas.Count > 0)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    FSLogger.InfoC("    item: %s1, %s2", s1: datas[i].MenuID, s2: datas[i].UIJson.Title);
                }
            }

            if (mDatas == null)
            {
                mDatas = new List<List<NSTileViewModel>>
                {
                    datas
                };
            }
            else
            {
                // The outer list is cleared in place rather than replaced, so an outer list handed
                // in through a constructor or Reset is emptied and refilled as well.
                mDatas.Clear();
                mDatas.Add(datas);
            }

            NotifyDataReset(recycleEnabled);
            FSLogger.InfoC("Reset End");
        }

        public void Reset(List<List<NSTileViewModel>> datas, bool recycleEnabled = false)
        {
            FSLogger.InfoC("Reset Start");
            if (datas != null && datas.Count > 0)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    if (datas[i].Count > 0)
                    {
                        FSLogger.InfoC("group %d1", i);
                        for (int j = 0; j < datas[i].Count; j++)
                        {
                            FSLogger.InfoC("    item: %s1, %s2", s1: datas[i][j].MenuID, s2: datas[i][j].UIJson.Title);
                        }
                    }
                }
            }

            // Unlike the flat overload, this swaps in the caller's outer list by reference.
            mDatas = datas;
            NotifyDataReset(recycleEnabled);
            FSLogger.InfoC("Reset End");
        }

        /// <summary>
        /// Passing notify as false stores the new data without a reset notification.
        /// </summary>
        public void Reset(List<NSTileViewModel> groups, List<List<NSTileViewModel>> items, bool notify,
            bool recycleEnabled = false)
        {
            FSLogger.InfoC("Reset Start");
            // Items are logged only when both lists are non-empty and have equal counts; the
            // assignment below happens regardless.
            if (groups != null && items != null && groups.Count > 0 && items.Count > 0 &&
                groups.Count == items.Count)
            {
                for (int i = 0; i < groups.Count; i++)
                {
                    FSLogger.InfoC("group: %s1, %s2", s1: groups[i].MenuID, s2: groups[i].UIJson.Title);
                    for (int j = 0; j < items[i].Count; j++)
                    {
                        FSLogger.InfoC("    item: %s1, %s2", s1: items[i][j].MenuID, s2: items[i][j].UIJson.Title);
                    }
                }
            }

            this.groupDatas = groups;
            this.mDatas = items;
            if(notify == true)
                NotifyDataReset(recycleEnabled);
            FSLogger.InfoC("Reset End");
        }

        /// <summary>
        /// Inserts one item and notifies; besides valid positions it accepts appending a new group
        /// or appending at the end of a group, and silently ignores any other out-of-range index.
        /// </summary>
        public void InsertItem(int groupIndex, int itemIndex, NSTileViewModel data)
        {
            FSLogger.InfoC("InsertItem Start! groupIndex: %d1, itemIndex: %d2", groupIndex, itemIndex);
            if (IsGroupIndexValid(groupIndex) == false)
            {
                // A group index equal to the group count adds an empty group and notifies it
                // first; for example with 2 groups, InsertItem(2, 0, x) creates group 2 and then
                // inserts x at 0.
                if (groupIndex == mDatas.Count)
                {
                    mDatas.Add(new List<NSTileViewModel>());
                    NotifyGroupInserted(groupIndex, 1);
                }
                else
                {
                    return;
                }
            }

            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                // An item index equal to the group's item count is accepted as an append; anything
                // else out of range is dropped.
                if (itemIndex != mDatas[groupIndex].Count)
                {
                    return;
                }
            }

            FSLogger.InfoC("%s1", s1: data.MenuID);
            mDatas[groupIndex].Insert(itemIndex, data);
            NotifyDataInserted(groupIndex, itemIndex, 1, false, false);
            FSLogger.InfoC("InsertItem End!");
        }

        /// <summary>
        /// With notifyChanged false the model is replaced without telling the list, so the shown
        /// view keeps the old data until it is bound again.
        /// </summary>
        public void UpdateItem(int groupIndex, int itemIndex, NSTileViewModel data, bool notifyChanged = true)
        {
            FSLogger.InfoC("UpdateItem Start! groupIndex: %d1, itemIndex: %d2", groupIndex, itemIndex);
            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return;
            }

            FSLogger.InfoC("%s1 -> %s2", s1: mDatas[groupIndex][itemIndex].MenuID, s2: data.MenuID);
            mDatas[groupIndex][itemIndex] = data;
            if (notifyChanged == true)
            {
                NotifyDataChanged(groupIndex, itemIndex, 1);
            }
            FSLogger.InfoC("UpdateItem End");
        }

        public void RemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.InfoC("RemoveItem Start! groupIndex: %d1, itemIndex: %d2", groupIndex, itemIndex);
            // Out-of-range removals are ignored without notification.
            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return;
            }

            FSLogger.InfoC("%s1", s1: mDatas[groupIndex][itemIndex].MenuID);
            mDatas[groupIndex].RemoveAt(itemIndex);
            NotifyDataRemoved(groupIndex, itemIndex, 1, true);
            FSLogger.InfoC("RemoveItem End");
        }

        /// <summary>
        /// The group index is not validated; List.Insert throws when groupIndex is negative or
        /// greater than the group count.
        /// </summary>
        public void InsertGroup(int groupIndex, List<NSTileViewModel> datas)
        {
            FSLogger.InfoC("InsertGroup Start! groupIndex: %d1", groupIndex);
            FSLogger.InfoC("Count: %d1", datas.Count);

            for (int i = 0; i < datas.Count; i++)
            {
                FSLogger.InfoC("    %s1", s1: datas[i].MenuID);
            }

            mDatas.Insert(groupIndex, datas);
            NotifyGroupInserted(groupIndex, 1);
            FSLogger.InfoC("InsertGroup End");
        }

        public void RemoveGroup(int groupIndex)
        {
            FSLogger.InfoC("RemoveGroup Start! groupIndex: %d1", groupIndex);
            // An invalid group index returns without removing anything.
            if (IsGroupIndexValid(groupIndex) == false)
            {
                return;
            }

            FSLogger.InfoC("Count: %d1", mDatas[groupIndex].Count);
            for (int i = 0; i < mDatas[groupIndex].Count; i++)
            {
                FSLogger.InfoC("    %s1", s1: mDatas[groupIndex][i].MenuID);
            }

            mDatas.RemoveAt(groupIndex);
            NotifyGroupRemoved(groupIndex, 1);
            FSLogger.InfoC("RemoveGroup End");
        }

        private bool IsGroupIndexValid(int groupIndex)
        {
            if (groupIndex < 0)
            {
                FSLogger.InfoC("Group Index [%d1] Invalid, Group Count: [%d2]", groupIndex, mDatas.Count);
                return false;
            }

            if (groupIndex >= mDatas.Count)
            {
                FSLogger.InfoC("Group Index [%d1] Invalid, Group Count: [%d2]", groupIndex, mDatas.Count);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The group is checked first so that mDatas[groupIndex] can be read safely for the item
        /// bounds.
        /// </summary>
        private bool IsItemIndexValid(int groupIndex, int itemIndex)
        {
            if (IsGroupIndexValid(groupIndex))
            {
                if (itemIndex < 0)
                {
                    FSLogger.InfoC("Item Index [%d1] Invalid, Item Count: [%d2]", itemIndex, mDatas[groupIndex].Count);
                    return false;
                }

                if (itemIndex >= mDatas[groupIndex].Count)
                {
                    FSLogger.InfoC("Item Index [%d1] Invalid, Item Count: [%d2]", itemIndex, mDatas[groupIndex].Count);
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts per-item mouse events into list-level hover and click reports and keeps
        /// currentHoveredChild up to date.
        /// </summary>
        private void OnItemMouseEvent(ComponentWrapper sender, ItemMouseEventType eventType)
        {
            switch (eventType)
            {
                case ItemMouseEventType.Hover:
                    // If an item is still recorded as hovered, typically because its Leave started
                    // the timer, the pending HoverOut is cancelled and the move is reported as
                    // HoverChanged from that item to sender.
                    if (currentHoveredChild != null)
                    {
                        if (mouseLeaveEventTimer != null && mouseLeaveEventTimer.IsRunning())
                        {
                            mouseLeaveEventTimer.Stop();
                        }

                        ListMouseEvent?.Invoke(new ListMouseEventArgs()
                        {
                            beforeHoveredItem = currentHoveredChild,
                            currentHoveredItem = sender,
                            eventType = ListMouseEventType.HoverChanged
                        });
                    }
                    else
                    {
                        // No item was hovered, so this is a fresh entry into the list.
                        ListMouseEvent?.Invoke(new ListMouseEventArgs()
                        {
                            currentHoveredItem = sender,
                            eventType = ListMouseEventType.HoverIn
                        });
                    }

                    currentHoveredChild = sender;
                    break;
                // Leave is not reported right away; the timer fires HoverOut after 300 ms unless
                // another Hover stops it first.
                case ItemMouseEventType.Leave:
                    if (mouseLeaveEventTimer == null)
                    {
                        mouseLeaveEventTimer = new global::Tizen.NUI.Timer(300);
                        mouseLeaveEventTimer.Tick += OnMouseLeaveEventTimerTick;
                    }

                    mouseLeaveEventTimer.Start();
                    break;
                // A click reports the clicked item but leaves the hover state unchanged.
                case ItemMouseEventType.PrimaryClick:
                    ListMouseEvent?.Invoke(new ListMouseEventArgs()
                    {
                        currentHoveredItem = sender,
                        eventType = ListMouseEventType.PrimaryClick
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fires once per Leave because it stops the timer, reports HoverOut for the last hovered
        /// item, and clears the state so the next Hover is reported as HoverIn.
        /// </summary>
        private bool OnMouseLeaveEventTimerTick(object source, global::Tizen.NUI.Timer.TickEventArgs e)
        {
            mouseLeaveEventTimer.Stop();
            ListMouseEvent?.Invoke(new ListMouseEventArgs()
            {
                beforeHoveredItem = currentHoveredChild,
                eventType = ListMouseEventType.HoverOut
            });
            currentHoveredChild = null;
            return true;
        }
    }
}
