/*
 * Handles item taps, item dividers, pooling of item views and dividers, and data-change
 * notifications from itemBridge for a LinearView. A change arrives in OnDataChange as a ChangeType
 * plus an int param array. It is dispatched to add, delete, insert, load, reset or update steps.
 * These edit the Group/Item rects, then call Load and AdjustElementsPosition to place views. Item
 * views are pooled per view type in recycledViews, which SetViewTypeCount allocates and every
 * lookup guards with viewTypeCount. Dividers use a separate recycledDividers pool. Deletions and
 * insertions also shift curFocusItemIndex and originalItemIndex so they keep pointing at the same
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// LinearView are basic scrollable list views.
    /// </summary>
    public partial class LinearView : Control
    {
        #region Integrate mouse and keyboard on the coordinates
        /// <summary>
        /// Resolves the tapped view to its Item through viewItemMap, moves touch focus to that
        /// item's group and index, shows the arrow and raises ItemClicked with the same indices.
        /// </summary>
        private void OnItemTapGestureDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            // To fix a TAP issue.
            // Cause : UIComponents are created without any owner/parent.
            //         Then, sometimes, the UIComponent receives Tap event even it is invisible and has been shuttered.
            if ((null == e) || (null == e.View))
            {
                TNLog.E(String.Format("[Name : " + this.Name + "] param is null."));
                return;
            }

            // Taps on views that have no entry in viewItemMap, or whose entry is null, are dropped
            // without logging.
            if ((null != viewItemMap) && viewItemMap.ContainsKey(e.View))
            {
                LinearView.Item item = viewItemMap[e.View];
                if (null != item)
                {
                    // Focus moves before ItemClicked is sent, so any ItemClicked handler runs
                    // after the tapped item has become the focused one.
                    TouchFocusManager.Instance.SetFocus(this, item.groupIndex, item.index);
                    ShowArrow();
                    SendListEvent(ListEventType.ItemClicked, item.groupIndex, item.index);
                }
            }
        }
        #endregion

        #region Supply data for LinearBlidge
        /// <summary>
        /// Show item divider logic
        /// </summary>
        /// <param name="groupIndex">groupIndex.</param>
        /// <param name="itemIndex">itemIndex.</param>
        /// <returns></returns>
        private bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            // A zero itemSpace leaves no gap for a divider, so no item gets one; a missing group
            // also returns false.
            if (0 == itemSpace)
            {
                return false;
            }
            Group group = GetGroup(groupIndex);
            if (null == group)
            {
                return false;
            }
            // Only a group's last item is restricted: it gets a divider when
            // isLastItemdividerEnable is set and its group is the final one in groupList. For
            // example, with groups A (items 0..2) and B (items 0..1) and the flag on, A item 2
            // returns false and B item 1 returns true.
            if (itemIndex == group.LastItemIndex)
            {
                if (!isLastItemdividerEnable)
                {
                    return false;
                }
                if (groupList.Last() != group)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Add divider to the item 
        /// </summary>
        /// <param name="item">item which need add divider</param>
        private void AddItemDivider(LinearView.Item item)
        {
            // With no itemDividerURL no divider is built, and item.divider is left unchanged.
            if (null == itemDividerURL)
            {
                return;
            }
            // A pooled divider is reused first; a new container and image are only built when
            // GetRecycleDivider returns null.
            item.divider = GetRecycleDivider();
            float delta = GetItemPositionOffset(item);
            if (null == item.divider)
            {
                // The container is as wide as the gap after the item (fixAreaItemSpace for group 0
                // when a fix area exists, else itemSpace) and as tall as the item; the image hangs
                // from its top centre, pushed down by itemDividerPosY.
                item.divider = new View() { Size = new Size((hasFixArea && (item.groupIndex == 0)) ? fixAreaItemSpace : itemSpace, item.rect.H) };
                item.dividerContent = new ImageView()
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.TopCenter,
                    PivotPoint = PivotPoint.TopCenter,
                    Position = new Position(0.0f, itemDividerPosY),
                    Size = new Size(itemDividerSize.Width, itemDividerSize.Height),
                };

                // Each item's divider should have speficic URL.
                // [Warning] The URL must be set before attach to stage.
                //           Otherwise, a time-consuming resource loading may occur on main-thread and block main-thread a while.
                item.dividerContent.SetImage(
                    ((IsHighContrast == true) && (null != highContrastItemDividerURL))
                        ? highContrastItemDividerURL
                        : itemDividerURL
                    );
                item.divider.Add(item.dividerContent);
            }
            else
            {
                // A reused container's first child is taken as its image; if it has no children,
                // item.dividerContent keeps whatever value it already held.
                if (0 != item.divider.GetChildCount())
                {
                    item.dividerContent = item.divider.GetChildAt(0) as ImageView;
                }

                if (null != item.dividerContent)
                {
                    // Each item's divider should have speficic URL.
                    // [Warning] The URL must be set before attach to stage.
                    //           Otherwise, a time-consuming resource loading may occur on main-thread and block main-thread a while.
                    item.dividerContent.SetImage(
                        ((IsHighContrast == true) && (null != highContrastItemDividerURL))
                            ? highContrastItemDividerURL
                            : itemDividerURL
                        );
                }
            }

            // The x value handed to GetElementPositionX is the item's right edge plus delta; for
            // rect.X 100, rect.W 200 and delta 0 that is 300. The anchor flips to the top right in
            // RTL.
            item.divider.ParentOrigin = IsRTL ? ParentOrigin.TopRight : ParentOrigin.TopLeft;
            item.divider.Position = new Position(GetElementPositionX(item.divider, item.rect.X + item.rect.W + delta), item.rect.Y);
            // Dividers of the fixed-area group 0 go on the LinearView itself, not in itemGroup, so
            // they are not moved when itemGroup.PositionX is changed for scrolling.
            if (hasFixArea == true && item.groupIndex == 0)
            {
                Add(item.divider);
            }
            else
            {
                itemGroup.Add(item.divider);
            }
            // A new position animation is created on every call and replaces any previous one on
            // the item.
            item.dividerPosXAni = new Animation(BASIC_DURATION) { DefaultAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2) };

            // Visibility is decided after the divider is attached, using the same rules as
            // IsNeedItemDivider.
            if (IsNeedItemDivider(item.groupIndex, item.index))
            {
                item.ShowDivider();
            }
            else
            {
                item.HideDivider();
            }
            TNLog.I($"[Name : {this.Name}] item.rect.X = {item.rect.X} item.rect.W = {item.rect.W}");
        }
        #endregion

        #region Recycle Methods
        /// <summary>
        /// Set viewType count to LinearBridge
        /// Support Multi item model in future.
        /// </summary>
        /// <param name="typeCount">viewType count</param>
        private void SetViewTypeCount(int typeCount)
        {
            TNLog.I($"[Name : {this.Name}] typeCount = {typeCount}");
            // Counts below 1 are ignored, and the existing pools and viewTypeCount stay as they
            // were.
            if (1 > typeCount)
            {
                TNLog.I(String.Format("[Name : " + this.Name + "] SetViewTypeCount type count less than 1."));
                return;
            }

            viewTypeCount = typeCount;
            // Replaces the pools with one empty list per type index, from 0 to typeCount - 1.
            recycledViews = new List<View>[viewTypeCount];
            for (int i = 0; i < viewTypeCount; ++i)
            {
                recycledViews[i] = new List<View>();
            }
        }

        /// <summary>
        /// Move item to recycler.
        /// </summary>
        /// <param name="groupIndex">groupIndex</param>
        /// <param name="itemIndex">itemIndex</param>
        /// <param name="view">The detail item</param>
        private void AddRecycleView(int groupIndex, int itemIndex, View view)
        {
            TNLog.I(String.Format("[Name : " + this.Name + "] delete item and add it to recycle bin"));
            if (null == itemBridge)
            {
                TNLog.E(String.Format("[Name : " + this.Name + "] itemBridge is null."));
                return;
            }

            // The pool is picked by the type the bridge reports for this position. A type at or
            // above viewTypeCount returns early, so the view is neither hidden nor pooled.
            int viewType = itemBridge.GetItemType(groupIndex, itemIndex);
            if (viewType >= viewTypeCount)
            {
                TNLog.I(String.Format("[Name : " + this.Name + "] AddRecycleView viewType larger than viewTypeCount"));
                return;
            }

            if (null != view)
            {
                // The hide is bracketed by BeforeHide and AfterHide notifications, so the bridge
                // sees both sides of the visibility change.
                itemBridge.ItemVisibleChange(groupIndex, itemIndex, view, LinearBridge.ItemVisibleChangeType.BeforeHide);
                view.Hide();
                itemBridge.ItemVisibleChange(groupIndex, itemIndex, view, LinearBridge.ItemVisibleChangeType.AfterHide);
                // Scale is reset to 1 so a view taken from the pool later starts unscaled.
                view.Scale = new Vector3(1.0f, 1.0f, 1.0f);
                recycledViews[viewType].Add(view);
            }
        }

        /// <summary>
        /// Get recycled item and resuse it
        /// </summary>
        /// <param name="groupIndex">group</param>
        /// <param name="itemIndex">item</param>
        /// <returns>A recycled item</returns>
        private View GetRecycleView(int groupIndex, int itemIndex)
        {
            if (null == itemBridge)
            {
                TNLog.E(String.Format("[Name : " + this.Name + "] itemBridge is null"));
                return null;
            }

            // Uses the same type lookup as AddRecycleView, so a view is only handed out to a
            // position of the type it was pooled under.
            int viewType = itemBridge.GetItemType(groupIndex, itemIndex);
            if (viewType >= viewTypeCount)
            {
                TNLog.I(String.Format("[Name : " + this.Name + "] AddRecycleView viewType larger than viewTypeCount"));
                return null;
            }

            View view = null;
            // The pool is used last-in, first-out. An empty pool returns null, which tells the
            // caller nothing could be reused.
            int count = recycledViews[viewType].Count;
            if (0 != count)
            {
                view = recycledViews[viewType][count - 1];
                recycledViews[viewType].Remove(view);
            }

            if (null != view)
            {
                // The show is bracketed by BeforeShow and AfterShow notifications, mirroring the
                // hide in AddRecycleView.
                itemBridge.ItemVisibleChange(groupIndex, itemIndex, view, LinearBridge.ItemVisibleChangeType.BeforeShow);
                view.Show();
                itemBridge.ItemVisibleChange(groupIndex, itemIndex, view, LinearBridge.ItemVisibleChangeType.AfterShow);
            }

            return view;
        }

        /// <summary>
        /// Clear all item and divider in recycler.
        /// </summary>
        private void ClearRecycleBin()
        {
            // Pooled item views are returned to the bridge per type through UnloadRecycledView,
            // while pooled dividers, which AddItemDivider builds itself, are disposed here
            // directly.
            for (int viewType = 0; viewType < viewTypeCount; viewType++)
            {
                for (int i = 0; i < recycledViews[viewType].Count; i++)
                {
                    UnloadRecycledView(viewType, recycledViews[viewType][i]);
                }
                recycledViews[viewType].Clear();
            }

            foreach (View divider in recycledDividers)
            {
                if (null != divider)
                {
                    divider.Dispose();
                }
            }
            recycledDividers.Clear();
        }

        /// <summary>
        /// use cb provide by app to unload view in recycler.
        /// </summary>
        /// <param name="viewType">Item type</param>
        /// <param name="view">Unload item</param>
        private void UnloadRecycledView(int viewType, View view)
        {
            // Passes the view and its type index to the bridge's UnloadItemByViewType.
            itemBridge.UnloadItemByViewType(viewType, view);
        }

        /// <summary>
        /// Add divider to recycler bin.
        /// </summary>
        /// <param name="divider">Divider in ItemGroup. Have a ImageView as son in it.</param>
        private void AddRecycleDivider(View divider)
        {
            if (null == divider)
            {
                return;
            }

            // The divider is hidden but not detached from its parent, and GetRecycleDivider shows
            // it again when it is reused.
            if (recycledDividers != null)
            {
                divider.Hide();
                recycledDividers.Add(divider);
            }
        }

        /// <summary>
        /// Get Divider from recycler Bin.
        /// </summary>
        private View GetRecycleDivider()
        {
            // Takes the most recently pooled divider and shows it before returning. A null or
            // empty pool returns null, which makes AddItemDivider build a new divider.
            View divider = null;
            if (null != recycledDividers && 0 != recycledDividers.Count)
            {
                divider = recycledDividers.ElementAt(recycledDividers.Count - 1);
                divider.Show();
                recycledDividers.Remove(divider);
            }

            return divider;
        }
        #endregion

        #region LastItemDivider
        /// <summary>
        /// Show or hide last item divider.
        /// </summary>
        /// <param name="isShow">Bool param.Show or hide divider</param>
        private void ToggleLastItemDivider(bool isShow)
        {
            // Acts only on the last item of the last group; an empty groupList or an empty last
            // group is logged and skipped.
            Group group = groupList.LastOrDefault();
            if ((null == group) || (0 >= groupList.Count))
            {
                TNLog.I(String.Format("[Name : " + this.Name + "] Error! Last group is null."));
                return;
            }
            LinearView.Item item = group.LastItem;
            if ((null == item) || (0 >= group.ItemCount))
            {
                TNLog.I(String.Format("[Name : " + this.Name + "] Error! Last item is null."));
                return;
            }

            if (isShow)
            {
                // Showing goes through AddItemDivider, which still applies IsNeedItemDivider. So
                // the divider may be attached and then hidden if isLastItemdividerEnable is off.
                if (null != item.divider)
                {
                    TNLog.I(String.Format("[Name : " + this.Name + " There is already divider in item."));
                    return;
                }
                else
                {
                    AddItemDivider(item);
                }
            }
            else
            {
                if (null == item.divider)
                {
                    TNLog.I(String.Format("[Name : " + this.Name + "] There is no divider in item."));
                    return;
                }

                // The divider is detached from itemGroup and the reference cleared, not pooled, so
                // a later show fetches or builds a fresh one.
                itemGroup.Remove(item.divider);
                item.divider = null;
            }
        }

        /// <summary>
        /// Hide last item divider.
        /// </summary>
        /// <param name="targetGroup"></param>
        private void HideLastItemDivider(Group targetGroup)
        {
            // A null group or a group without a last item is ignored.
            if (null == targetGroup?.LastItem)
            {
                return;
            }

            targetGroup.LastItem.HideDivider();
        }
        #endregion

        #region Call Event
        /// <summary>
        /// Relayout size.Relayout size.
        /// </summary>
        /// <param name="source">Event source.</param>
        /// <param name="e">Event args.</param>
        private void OnListRelayout(object source, EventArgs e)
        {
            TNLog.I($"[Name : " + this.Name + "] View OnRelayout EVENT callback....");
            // The scroll range is the view inset by FocusRangeWidth on each side. For example,
            // width 1920 and FocusRangeWidth 100 give Rect(100, 0, 1720, height).
            scrollRange = new Rect(FocusRangeWidth, 0.0f, this.SizeWidth - FocusRangeWidth * 2.0f, this.SizeHeight);
            foreach (LinearView.Group group in groupList)
            {
                // Every group and its divider are stretched to the new view height before items
                // are reloaded.
                group.rect.H = this.SizeHeight;
                if (null != group.divider)
                {
                    group.divider.Size = new Size(group.divider.SizeWidth, this.SizeHeight);
                }
            }

            TNLog.I($"[Name : {this.Name}] width = {this.SizeWidth} height = {this.SizeHeight}");
            // Items are only reloaded when the bridge reports at least one group. A focused view
            // then repeats its focus-gain handling so focus is applied to the reloaded items.
            if ((null != itemBridge) && (0 != itemBridge.GetGroupCount()))
            {
                InitLoad();
                if (this.HasFocus())
                {
                    OnFocusGained(this, null);
                }
            }
        }

        /// <summary>
        /// Call back for data change.
        /// </summary>
        /// <param name="o">Object param.Default value is adapter.</param>
        /// <param name="e">Data changed event args.</param>
        private void OnDataChange(Object o, LinearBridge.DataChangeEventArgs e)
        {
            // The log reads param[0] to param[3], so every notification must carry at least four
            // entries.
            TNLog.I($"[Name : {this.Name}] OnDataChange - {e.ChangeType.ToString()} para[0] : {e.param[0]} para[1] : {e.param[1]} para[2] : {e.param[2]} para[3] : {e.param[3]}");
            // Any running delete animation is stopped before the structure changes underneath it.
            StopDeleteAni();
            switch (e.ChangeType)
            {
                case LinearBridge.DataChangeEventType.Add:
                    AddItem(e.param[0]);
                    break;
                case LinearBridge.DataChangeEventType.Remove:
                    // A param[1] of -1 removes the whole group param[0], with param[3] == 1 asking
                    // for an item update. Otherwise param[0..3] are the group, first item, item
                    // count and animation flag for DeleteItem.
                    if (-1 == e.param[1])
                    {
                        bool needUpdateItem = (1 == e.param[3]) ? true : false;
                        DeleteGroup(e.param[0], needUpdateItem);
                    }
                    else
                    {
                        DeleteItem(e.param[0], e.param[1], e.param[2], e.param[3]);
                    }
                    break;
                case LinearBridge.DataChangeEventType.Insert:
                    // A param[2] of 0 inserts one item at (param[0], param[1]). Any other value
                    // inserts group param[0], with param[1] == 1 as its update flag.
                    if (0 == e.param[2])
                    {
                        InsertItem(e.param[0], e.param[1]);
                    }
                    else
                    {
                        bool needUpdateItem = (1 == e.param[1]) ? true : false;
                        InsertGroup(e.param[0], needUpdateItem);
                    }
                    break;
                case LinearBridge.DataChangeEventType.Clear:
                    ResetLinearView();
                    break;
                case LinearBridge.DataChangeEventType.Load:
                    {
                        // A load with no items in the bridge does nothing, including no focus
                        // refresh.
                        if (0 == itemBridge.GetTotalCount())
                        {
                            break;
                        }
                        Load();
                        bool needUpdateItem = (0 == e.param[3]) ? false : true;

                        AdjustElementsPosition(needUpdateItem);
                        // A param[1] other than -1 refreshes the created items of group param[0]
                        // from that index to the end. The loop stops at the bridge's item count
                        // and skips indices beyond the group's own item count.
                        if (-1 != e.param[1])
                        {
                            Group group = GetGroup(e.param[0]);
                            for (int index = e.param[1]; index < itemBridge.GetItemCount(e.param[0]); index++)
                            {
                                if (index < group.ItemCount)
                                {
                                    Item item = group.GetItem(index);

                                    if (null != item && null != item.itemView)
                                    {
                                        itemBridge.UpdateItem(e.param[0], index, item.itemView);
                                    }
                                }
                            }
                        }

                        // The state is dropped to Normal and focus-gain is run again so focus is
                        // applied to the loaded items.
                        if (CurrentState == States.Focused)
                        {
                            CurrentState = States.Normal;
                            OnFocusGained(this, null);
                        }
                        break;
                    }
                case LinearBridge.DataChangeEventType.Reset:
                    // A reset rebuilds the pools for the bridge's current type count before
                    // reloading. Focus is re-applied when the view was Focused or Moving.
                    RequestLayout();
                    SetViewTypeCount(itemBridge.GetItemTypeCount());
                    InitLoad();
                    if (CurrentState == States.Focused || CurrentState == States.Moving)
                    {
                        CurrentState = States.Normal;
                        OnFocusGained(this, null);
                    }
                    break;
                case LinearBridge.DataChangeEventType.Update:
                    {
                        int groupIndex = e.param[0];
                        int itemIndex = e.param[1];
                        // param[2] selects the update: 0 refreshes the item's content, 1 unloads
                        // it, and 2 applies a new width from GetNormalSize.
                        switch (e.param[2])
                        {
                            case 0:
                                UpdateItem(groupIndex, itemIndex);
                                break;
                            case 1:
                                UnloadItem(GetItem(groupIndex, itemIndex), true);
                                break;
                            case 2:
                                Item item = GetItem(groupIndex, itemIndex);
                                Size size = itemBridge.GetNormalSize(groupIndex, itemIndex);
                                // Only the rect shall be updated when item is not created but the others shall not in this case.
                                float diff = -size.Width;
                                // diff is old width minus new width. Shrinking an item from 300 to
                                // 250 gives diff 50, so later items and groups move left by 50 and
                                // the group and itemGroup narrow by 50. For an item that is not
                                // created, diff is minus the new width, so 250 moves everything
                                // after it right by 250.
                                if (null != item)
                                {
                                    diff = item.rect.W - size.Width;
                                    item.rect.W = size.Width;
                                }

                                Group group = GetGroup(groupIndex);
                                for (int index = itemIndex + 1; index < group.ItemCount; index++)
                                {
                                    Item relatedItem = group.GetItem(index);
                                    relatedItem.rect.X -= diff;
                                }

                                group.rect.W -= diff;
                                for (int index = groupIndex + 1; index < groupList.Count; index++)
                                {
                                    Group relatedGroup = GetGroup(index);

                                    relatedGroup.rect.X -= diff;
                                    foreach (Item relatedItem in relatedGroup.ItemList)
                                    {
                                        relatedItem.rect.X -= diff;
                                    }
                                }
                                itemGroupRect.W -= diff;
                                itemGroup.SizeWidth -= diff;

                                LoadItem(item);
                                // In RTL the itemGroup's screen x depends on its width, so it is
                                // recomputed after the width change.
                                if (IsRTL)
                                {
                                    itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
                                }

                                // Elements are repositioned without animation after a resize.
                                AdjustElementsPosition(false);
                                break;
                        }
                        break;
                    }
                case LinearBridge.DataChangeEventType.AddToHome:
                    // param[1] == 1 sends the new item through AddToHome; any other value is a
                    // plain AddItem.
                    if (1 == e.param[1])
                    {
                        AddToHome(e.param[0]);
                    }
                    else
                    {
                        AddItem(e.param[0]);
                    }
                    break;

                case LinearBridge.DataChangeEventType.InsertToHome:
                    {
                        // param[2] == 1 uses InsertToHome; otherwise a normal insert is made with
                        // animation requested.
                        if (1 == e.param[2])
                        {
                            InsertToHome(e.param[0], e.param[1]);
                        }
                        else
                        {
                            InsertItem(e.param[0], e.param[1], true);
                        }
                        break;
                    }
            }
        }
        #endregion

        #region Management Item
        /// <summary>
        /// Add item to last group.
        /// </summary>
        /// <param name="groupIndex">group index.Default value is 0.</param>
        private void AddItem(int groupIndex = 0)
        {
            // Adds at most one item per call, the one at index curCount. For example, with the
            // bridge at 5 items and the view at 3, item 3 is appended with its normal size.
            int itemCount = itemBridge.GetItemCount(groupIndex);
            int curCount = GetItemCount(groupIndex);
            // add from left
            if (itemCount > curCount)
            {
                Size size = itemBridge.GetNormalSize(groupIndex, curCount);
                AddItemToLast(size.Width, size.Height, groupIndex);
            }

            // The former last item gains its divider now that it is no longer last, but only if
            // its view has been created.
            if (curCount > 0)
            {
                Item item = GetGroup(groupIndex)?.GetItem(curCount - 1);
                if (null != item?.itemView)
                {
                    item.ShowDivider();
                }
            }

            Load();
            AdjustElementsPosition(true);

            // In the fixed-area group 0, the strip is scrolled when IsNeedScroll reports that the
            // focused item needs it.
            if (true == hasFixArea && 0 == groupIndex)
            {
                if (IsNeedScroll(false, curFocusGroupIndex, curFocusItemIndex, out Position pos, true))
                {
                    itemGroupRect.X = pos.X;
                    itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
                }
            }
        }

        /// <summary>
        /// Move curFocusIndex position because indexes of items changed.
        /// </summary>
        /// <param name="groupIndex">The index of group.</param>
        /// <param name="deleteItemIndex">The index of deleted item.</param>
        /// <param name="deleteItemNum">The No. of deleted item.</param>
        /// <param name="toItemIndex">The index of the item which have been included in a group.</param>
        private void AdjustFocusItemIndex(int groupIndex, int deleteItemIndex, int deleteItemNum, int toItemIndex)
        {
            // DeleteItem calls this after the items have been removed, so LastItemIndex and
            // ItemCount describe the shrunken group. Focus inside the deleted range
            // [deleteItemIndex, toItemIndex) goes, in order, to the item now at deleteItemIndex,
            // the first item of the next group, the item before the range, or the last item of the
            // previous group. Focus past the range shifts left by deleteItemNum; for example,
            // deleting 2 items from index 3 moves focus 6 to 4.
            if (curFocusItemIndex >= deleteItemIndex && curFocusItemIndex < toItemIndex)
            {
                if (GetGroup(groupIndex).LastItemIndex >= deleteItemIndex)
                {
                    // still available item in this group
                    curFocusItemIndex = deleteItemIndex;
                }
                else if (groupIndex != groupList.Count - 1)
                {
                    // move to next group
                    curFocusGroupIndex++;
                    curFocusItemIndex = 0;
                }
                else if (GetGroup(groupIndex).ItemCount > 0)
                {
                    // move to last item in this group
                    curFocusItemIndex = deleteItemIndex - 1;
                }
                else if (groupIndex != 0)
                {
                    //move to last item in previous group
                    curFocusGroupIndex--;
                    // If the only group has just become empty, none of the branches matches and
                    // the focus indices are left unchanged.
                    curFocusItemIndex = GetGroup(curFocusGroupIndex).LastItemIndex;
                }
            }
            else if (curFocusItemIndex >= toItemIndex)
            {
                curFocusItemIndex -= deleteItemNum;
            }
        }
        #endregion

        #region DeleteAni
        /// <summary>
        /// Delete item in index of list with index of from to parameter value.
        /// </summary>
        /// <param name="groupIndex">The index of group.</param>
        /// <param name="deleteItemIndex">The index of item deleted first.</param>
        /// <param name="deleteItemNum">The No. of item to be deleted.</param>
        /// <param name="withAni">Play deleted animation or not</param>
        private void DeleteItem(int groupIndex, int deleteItemIndex, int deleteItemNum, int withAni)
        {
            TNLog.I($"[Name : {this.Name}] groupIndex = {groupIndex} fromItemIndex = {deleteItemIndex} deleteItemNum = {deleteItemNum}");
            // Invalid start positions are ignored. toItemIndex is exclusive, and the whole range
            // must fit in the group, or the call only logs.
            if (!IsItemIndexValid(groupIndex, deleteItemIndex))
            {
                return;
            }
            LinearView.Group group = GetGroup(groupIndex);
            LinearView.Item item = null;
            int toItemIndex = deleteItemIndex + deleteItemNum;
            if (toItemIndex <= group.ItemCount)
            {
                // The focused item's x before deletion is recorded so the strip can be shifted to
                // keep that item in place afterwards.
                float originalCurrentItemPosition = 0;
                LinearView.Item tempItem = GetItem(curFocusGroupIndex, curFocusItemIndex);
                if (null != tempItem)
                {
                    originalCurrentItemPosition = tempItem.rect.X;
                }

                // delete items in the group
                // Bool param to mark if ani is need.
                bool isPlay = false;
                float deleteWidthSum = 0;
                int interval = (hasFixArea && groupIndex == 0) ? fixAreaItemSpace : itemSpace;
                for (int delItemIndex = deleteItemIndex; delItemIndex < toItemIndex; delItemIndex++)
                {
                    TNLog.I($"[Name : {this.Name}] DeleteItem delete item = {delItemIndex}");
                    // Each removed item frees its normal width plus one gap. For example, two
                    // items 200 wide with a spacing of 20 give deleteWidthSum 440.
                    deleteWidthSum += itemBridge.GetNormalSize(groupIndex, delItemIndex).Width + interval;
                    // Always reads the item at deleteItemIndex, because each removal moves the
                    // next item into that slot.
                    item = group.GetItem(deleteItemIndex);
                    if (loadedItemSet.Contains(item))
                    {
                        // The animated path is used only for a single deletion that is not the
                        // last item; the next target is worked out before the item leaves the
                        // group.
                        if (1 == withAni && 1 == deleteItemNum && !IsLast(groupIndex, deleteItemIndex))
                        {
                            UnloadItem(item, true, true);
                            isPlay = true;
                            if (group.LastItemIndex >= deleteItemIndex)
                            {
                                // still available item in this group
                                deleteNextGroupIndex = groupIndex;
                                deleteNextItemIndex = deleteItemIndex;
                            }
                            else if (groupIndex != groupList.Count - 1)
                            {
                                // move to next group
                                deleteNextGroupIndex++;
                                deleteNextItemIndex = 0;
                            }
                            else
                            {
                                // -1 for both indices marks that no next item exists for the
                                // delete animation.
                                deleteNextGroupIndex = -1;
                                deleteNextItemIndex = -1;
                            }
                        }
                        else
                        {
                            UnloadItem(item, true);
                        }
                    }
                    group.RemoveItem(item);
                    // originalItemIndex drops by one per removed item when the range starts at or
                    // before it. For example, deleting 2 items from index 3 moves it from 10 to 8.
                    if (groupIndex == originalGroupIndex && deleteItemIndex <= originalItemIndex)
                    {
                        originalItemIndex--;
                    }

                }
                // After the deletion the group's new last item must not show a divider.
                HideLastItemDivider(group);
                // change item position of the group
                for (int itemInd = deleteItemIndex; itemInd < group.ItemCount; itemInd++)
                {
                    item = group.GetItem(itemInd);
                    item.index -= deleteItemNum;
                    item.rect.X -= deleteWidthSum;
                    if (null != item.itemView && (item.itemView as Control) != null)
                    {

                        (item.itemView as Control).VoiceIndex.IndexOfYAxis -= deleteItemNum;
                    }
                }

                // setting focus position
                if (curFocusGroupIndex == groupIndex)
                {
                    AdjustFocusItemIndex(groupIndex, deleteItemIndex, deleteItemNum, toItemIndex);
                }
                tagFocusGroupIndex = curFocusGroupIndex;
                tagFocusItemIndex = curFocusItemIndex;

                // change group width
                group.rect.W -= deleteWidthSum;

                // A negative shift moves every group to the right of this one left by the freed
                // width.
                ShiftRightGroups(groupIndex, -deleteWidthSum);

                {
                    float updatedCurrentItemPosition = 0;
                    LinearView.Item current_item = GetItem(curFocusGroupIndex, curFocusItemIndex);
                    if (null != current_item)
                    {
                        updatedCurrentItemPosition = current_item.rect.X;
                    }

                    // The strip moves by the opposite of the focused item's shift, so the item
                    // stays on screen. An item moved from 900 to 460 gives delta -440 and raises
                    // itemGroupRect.X by 440. Shifts below EPSINON are ignored.
                    float delta_X = (updatedCurrentItemPosition - originalCurrentItemPosition);
                    if (Math.Abs(delta_X) >= EPSINON)
                    {
                        itemGroupRect.X -= delta_X;
                    }
                }

                // The animation starts only after indices, rects and focus are all updated.
                if (isPlay)
                {
                    PlayDeleteAnimation();
                }
            }
            else
            {
                TNLog.I(String.Format("[Name : " + this.Name + "] Error!!! Delete Index is Bigger than item count in list."));
            }
        }
        #endregion

        #region InsertAni
        /// <summary>
        /// Insert item to list
        /// </summary>
        /// <param name="groupIndex">The index of group</param>
        /// <param name="itemIndex">The index of item</param>
        /// <param name="bAni">Bool value determines whether play ani</param>
        private void InsertItem(int groupIndex, int itemIndex, bool bAni = false)
        {
            TNLog.I($"[Name : {this.Name}] groupIndex = {groupIndex} itemIndex = {itemIndex}");
            // Inserting at the current end is the same as appending, so it goes through AddItem.
            if (itemIndex == GetItemCount(groupIndex))
            {
                AddItem(groupIndex);
                return;
            }
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                return;
            }

            // The focus index is captured before CommonInsert, so a later difference shows that
            // the insert moved focus.
            int focusItemIndex = curFocusItemIndex;
            // The new item's size is read up front and used below as the scroll step.
            Size itemSize = itemBridge.GetNormalSize(groupIndex, itemIndex);
            CommonInsert(groupIndex, itemIndex);

            Load();
            // focusShifted is false only when the insert is at or before the focus group and the focus
            // index stayed the same; only then is the bAni animation request passed on.
            bool focusShifted = !(groupIndex >= curFocusGroupIndex && focusItemIndex == curFocusItemIndex);
            if (focusShifted)
            {
                AdjustElementsPosition(false);
            }
            else
            {
                AdjustElementsPosition(bAni);
            }

            if (hasFixArea && groupIndex == 0)
            {
                if (IsNeedScroll(false, curFocusGroupIndex, curFocusItemIndex, out Position pos, true))
                {
                    itemGroupRect.X = pos.X;
                    itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
                }
            }
            else
            {
                if (focusShifted)
                {
                    // When focus moved and the content's right edge passes the scroll area, the
                    // strip scrolls left by the new item's width plus itemSpace. For example, an
                    // item 200 wide with spacing 20 moves it by 220.
                    if (itemGroupRect.X + itemGroupRect.W > scrollArea.SizeWidth)
                    {
                        itemGroupRect.X = itemGroupRect.X - itemSize.Width - itemSpace;
                        itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
                    }
                }
            }

            // originalItemIndex moves up by one when the insert lands at or before it in the same
            // group.
            if (groupIndex == originalGroupIndex && itemIndex <= originalItemIndex)
            {
                originalItemIndex++;
            }
        }
        #endregion
    }
}
