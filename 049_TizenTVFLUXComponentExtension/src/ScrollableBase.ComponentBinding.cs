/*
 * Handles edit-mode touch and drag gestures, and binds list items to pooled view components and
 * releases them again. A component is taken from the local recycler first, then from the global
 * Recycler, and is created through the bridge only when both pools are empty. BindComponent sizes
 * the view and places it in a tab layer or the item layer. It attaches a divider, lets the bridge
 * fill in the data unless the item was pre-bound, and then posts a COMPLETE_BIND_COMPONENT render
 * event. UnbindComponent reverses this and either destroys the view or pushes it back to a pool.
 * itemList, loadedItems, deletedItems and tabItemLayers are shared between these methods.
 */
using System.Linq;
using System.Collections.Generic;
using static Tizen.TV.FLUX.Component.Extension.NListBridge;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.NUI.Animation;
using static Tizen.NUI.Animation.EndActions;
using System.ComponentModel;
using System;
using System.Collections.Concurrent;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class ScrollableBase : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Every path returns false, so this handler never consumes the touch. It only ends edit
        /// mode on a primary-button press that hits neither one of the four edit arrows nor the
        /// focused item's view.
        /// </summary>
        private bool OnWindowInterceptTouchEvent(object source, Window.TouchEventArgs e)
        {
            if (false == scrollableView.IsEditMode)
            {
                return false;
            }
            if (e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                return false;
            }
            if (null == editModeArrowController)
            {
                return false;
            }
            // Only the Down state acts. A press whose hit view is null skips the arrow and focus
            // checks and still exits edit mode.
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                View view = e.Touch.GetHitView(0);
                if (null != view)
                {
                    if (view == editModeArrowController.EditModeArrowLeft || view == editModeArrowController.EditModeArrowRight
                        || view == editModeArrowController.EditModeArrowDown || view == editModeArrowController.EditModeArrowUp)
                    {
                        return false;
                    }
                    // If no item exists at the focused position, focusedView is null, the
                    // comparison fails and the press exits edit mode.
                    ComponentBase focusedView = GetItem(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex)?.ItemView;
                    if (view == focusedView)
                    {
                        return false;
                    }
                }
                // Listeners receive TouchEditExit before ExitEdit(false) runs.
                FluxExLogger.FatalP("edit-mode save & exit");
                listEventHandlers?.Invoke(this, new NList.ListEventArgs { EventType = NList.ListEventType.TouchEditExit });
                ExitEdit(false);
            }
            return false;
        }

        /// <summary>
        /// In edit mode, a primary-button pan drags an item. Started resolves the item's position
        /// and announces the drag, Continuing moves the item and rearms the hold check timer, and
        /// Finished stops both timers and posts DRAG_END.
        /// </summary>
        private void OnItemPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            if (false == scrollableView.IsEditMode)
            {
                return;
            }
            if (false == GestureDetector.Instance.IsPrimaryMouseButton(e.PanGesture))
            {
                return;
            }
            switch (e.PanGesture.State)
            {
                case Gesture.StateType.Started:
                    {
                        // The gesture reports a component ID, which is turned into a linear index
                        // over all groups and then into a group index and a local index.
                        int itemIndex = IndexFromComponentID(e.View.ID);
                        // The view is raised before the index is validated, so it stays raised
                        // even when the conversion below fails.
                        e.View.RaiseToTop();

                        int groupIndex;
                        int localIndex;
                        if (false == ConvertMultigroupIndex(itemIndex, out groupIndex, out localIndex))
                        {
                            FluxExLogger.ErrorP("Exception !! Index invalid linearIndex:[%d1] e.View.ID: [%d2]", itemIndex, e.View.ID);
                            // An invalid index leaves the switch without calling ItemDragStart or
                            // sending ItemDragStarted.
                            break;
                        }
                        ItemDragStart(groupIndex, localIndex, e);
                        NList.ListEventArgs resultEvent = new NList.ListEventArgs
                        {
                            EventType = NList.ListEventType.ItemDragStarted
                        };
                        // The group and local indices go into the event parameters, and the
                        // dragged view goes into data[0] so listeners can reach it.
                        resultEvent.SetParam(groupIndex, localIndex, 0, 0);
                        resultEvent.data[0] = e.View;
                        listEventHandlers?.Invoke(this, resultEvent);

                        UpdateRendering(1000);
                    }
                    break;
                case Gesture.StateType.Continuing:
                    {
                        ItemDragging(e);

                        UpdateRendering(1000);

                        // The timer is created once and reused. Start is called on every pan
                        // update, so a tick comes only after updates pause for
                        // geometryUpdateTimterIntervalMS.
                        if (null == dragHoldCheckTimer)
                        {
                            dragHoldCheckTimer = new Timer(geometryUpdateTimterIntervalMS);
                            dragHoldCheckTimer.Tick += OnDragHoldCheckTimerTick;
                        }
                        dragHoldCheckTimer.Start();
                    }
                    break;
                case Gesture.StateType.Finished:
                    {
                        // dragHoldTimer is only stopped here; the null-conditional call covers the
                        // case where it was never created.
                        dragHoldCheckTimer?.Stop();
                        dragHoldTimer?.Stop();
                        RenderEvent renderEvent = new RenderEvent
                        {
                            requestType = RenderEvent.EType.DRAG_END
                        };
                        scrollableView.PostRenderEvent(renderEvent);
                        listEventHandlers?.Invoke(this, new NList.ListEventArgs
                        {
                            EventType = NList.ListEventType.ItemDragFinished
                        });

                        UpdateRendering(1500);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs when the pointer has held still during a drag and posts DRAG_IDLE. Returning false
        /// stops the NUI timer after this single tick, and the next pan update starts it again.
        /// </summary>
        private bool OnDragHoldCheckTimerTick(object source, Timer.TickEventArgs e)
        {
            RenderEvent renderEvent = new RenderEvent
            {
                requestType = RenderEvent.EType.DRAG_IDLE
            };
            scrollableView.PostRenderEvent(renderEvent);
            UpdateRendering(1500);
            return false;
        }

        /// <summary>
        /// Events are appended to queueR2M in arrival order.
        /// </summary>
        private void PutMainEvent(MainEvent e_) { queueR2M.Enqueue(e_); }

        /// <summary>
        /// Pooled components are preferred: local pool, then global pool, then a new one from the
        /// bridge. Only a newly created component gets IsScalable copied from this list, while a
        /// recycled one keeps its previous setting. Returns null when the bridge creates nothing.
        /// </summary>
        ComponentBase GetComponent(string type)
        {
            ComponentBase tempComponent = null;
            if (localRecycler.LocalPop(type, ref tempComponent) == false)
            {
                if (Recycler.Instance.Pop(type, ref tempComponent) == false)
                {
                    FluxExLogger.DebugP("[RECYCLER] BIND!! After Pop FAILED %s1 Count : %d1", Recycler.Instance.Count(type), 9999999L, 9999999L, 9999999L, 9999999L, type);
                    tempComponent = ownBridge.OnCreateItemComponent(type);
                    if (tempComponent != null)
                        tempComponent.IsScalable = IsScalable;
                }
            }

            if (tempComponent == null)
            {
                FluxExLogger.DebugP("ItemCreate Failed!!!!");
                return null;
            }
            return tempComponent;
        }

        /// <summary>
        /// Uses the same pool order as GetComponent, but when both pools are empty it builds a
        /// Divider of the divider type directly. If a pooled component is not a Divider, it is
        /// discarded and null is returned.
        /// </summary>
        Divider GetDivider()
        {
            ComponentBase divider = null;
            string type = GetDividerType();
            if (localRecycler.LocalPop(type, ref divider) == false)
            {
                if (Recycler.Instance.Pop(type, ref divider) == false)
                {
                    FluxExLogger.DebugP("[RECYCLER] BIND!! After Pop FAILED %s1 Count : %d1", Recycler.Instance.Count(type), 9999999L, 9999999L, 9999999L, 9999999L, type);
                    Divider result = new Divider(type);
                    result.IsScalable = IsScalable;
                    return result;
                }
            }
            Divider cDivider = divider as Divider;
            if (cDivider != null)
                return cDivider;
            return null;
        }

        /// <summary>
        /// Binds data to an item ahead of BindComponent. When PreBinded is set, the later
        /// BindComponent only updates layout instead of calling OnBindItemComponent a second time.
        /// An item that already has a view is left untouched.
        /// </summary>
        internal void PreBindComponent(ListItem item, int groupIndex, int itemIndex)
        {
            if (item == null)
            {
                FluxExLogger.ErrorP("ListItem at (%d1-%d2) is null", groupIndex, itemIndex);
                return;
            }
            if (item.ItemView != null)
            {
                FluxLogger.ErrorP("++ [%d1] PreBind Ignored. ItemView is not null: [%d2][%d3] %d4,%d5", (long)ID, (long)item.UID, (long)item.ItemView.ID, groupIndex, itemIndex);
                return;
            }

            // The view type is stored on the item so that unbinding can return the component to
            // the pool under the same type key.
            string viewType = ownBridge.GetItemViewType(groupIndex, itemIndex);
            item.ViewType = viewType;
            item.ItemView = GetComponent(viewType);
            if (item.ItemView == null)
            {
                FluxLogger.ErrorP("++ [%d1] PreBind Failed. ItemView is null: [%d2] viewType:[%s1] %d3,%d4", (long)ID, (long)item.UID, groupIndex, itemIndex, 9999999L, viewType);
                return;
            }

            // The item is added to loadedItems only after a view was actually obtained.
            loadedItems.Add(item);
            ComponentBase itemView = item.ItemView;
            FluxLogger.InfoP("++ [%d1] PreBindItem: [%d2][%d3] %d4,%d5", (long)ID, (long)item.UID, (long)itemView.ID, groupIndex, itemIndex);
            ownBridge.OnBindItemComponent(itemView, groupIndex, itemIndex);
            item.PreBinded = true;
        }

        /// <summary>
        /// Attaches a view to the item identified by uid. The uid is mapped to a linear index, then
        /// to a group index and an item index, and the bridge is asked for the view type, tab group
        /// and divider properties at that position.
        /// </summary>
        private void BindComponent(int uid, int width, int height, bool divider, int dividerWidth, int dividerHeight, bool asyncBind = false)
        {
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("ownBridge is null");
                return;
            }

            int index = IndexFromUID(uid);
            if (index < 0)
            {
                FluxExLogger.ErrorP("BindComponentUID EXCEPTION !! >>>>>>>>>> I can't find uid(%d1)", uid);
                return;
            }

            int groupIndex;
            int itemIndex;
            if (false == ConvertMultigroupIndex(index, out groupIndex, out itemIndex))
            {
                FluxExLogger.ErrorP("Failed to convert index gi:%d1 ii:%d2", groupIndex, itemIndex);
                return;
            }

            // ElementAtOrDefault gives null for an out-of-range index instead of throwing.
            ListItem item = itemList.ElementAtOrDefault(index);
            if (item == null)
            {
                FluxExLogger.ErrorP("ListItem at (%d1) is null", index);
                return;
            }
            // A pre-bound item arrives here with its view already set and skips this lookup.
            if (item.ItemView == null)
            {
                string viewType = ownBridge.GetItemViewType(groupIndex, itemIndex);
                item.ViewType = viewType;
                item.ItemView = GetComponent(viewType);
                loadedItems.Add(item);
            }

            // A negative tab group index means the item does not belong to a tab and goes through
            // AddItemView.
            item.TabIndex = ownBridge.GetTabGroupIndex(groupIndex);
            ComponentBase componentInstance = item.ItemView;
            if (componentInstance == null)
            {
                FluxExLogger.ErrorP("ItemView is null!");
                return;
            }
            // The given size applies only under the Fixed or FillToParent policies. For example,
            // with a Fixed width policy and width 300, SizeWidth becomes 300, while other policies
            // keep the component's own width.
            if (componentInstance.LayoutParam.WidthResizePolicy == ResizePolicyTypes.Fixed ||
                componentInstance.LayoutParam.WidthResizePolicy == ResizePolicyTypes.FillToParent)
            {
                componentInstance.SizeWidth = width;
            }
            if (componentInstance.LayoutParam.HeightResizePolicy == ResizePolicyTypes.Fixed ||
                componentInstance.LayoutParam.HeightResizePolicy == ResizePolicyTypes.FillToParent)
            {
                componentInstance.SizeHeight = height;
            }
            componentInstance.Opacity = 1f;
            // Parks the view far off to the left, outside the visible area, at bind time.
            componentInstance.PositionX = -99999f;

            if (item.TabIndex >= 0)
            {
                // The shared tab layer is created on the first tabbed item, and its ID is handed
                // to scrollableView.
                if (tabLayer == null)
                {
                    tabLayer = new ComponentBase() { Name = "TabLayer" };
                    scrollableView.tabLayoutID = tabLayer.ID;
                    itemLayer.Add(tabLayer);
                }
                // Tab layers are created as their indexes are first met. Missing layers up to the
                // tab index are added to the end of the list in order, so each layer's position
                // matches its tab index. Layers for tabs other than the current one start
                // hidden.
                while (tabItemLayers.ElementAtOrDefault(item.TabIndex) == null)
                {
                    // The count before adding is the tab index the new layer will hold. For
                    // example, with no layers, TabIndex 2 and current tab 0, layers 0, 1 and 2 are
                    // created, and 1 and 2 are hidden.
                    int newLayerIndex = tabItemLayers.Count();
                    ComponentBase newLayer = new ComponentBase();
                    tabLayer.Add(newLayer);
                    tabItemLayers.Add(newLayer);
                    scrollableView.tabItemsLayoutID.Add(newLayer.ID);
                    if (newLayerIndex != scrollableView.TabIndex)
                    {
                        newLayer.Opacity = Constant.OPACITY_HIDE;
                    }
                }
                // After the loop the layer at TabIndex exists, so the view is added to it.
                tabItemLayers.ElementAtOrDefault(item.TabIndex)?.Add(componentInstance);
            }
            else
            {
                AddItemView(groupIndex, componentInstance);
            }

            // Direction is copied only to components that inherit it and currently differ from
            // this list.
            if (componentInstance.InheritUIDirection == true && componentInstance.UIDirection != this.UIDirection)
            {
                FluxLogger.InfoP("[%d1] Change item %d2,%d3 UIDirection to %d4", (long)ID, groupIndex, itemIndex, (int)this.UIDirection);
                componentInstance.UIDirection = this.UIDirection;
            }

            // An existing divider on the item is reused. Otherwise one is taken from the pools. If
            // GetDivider yields null, the whole bind stops here, before the bridge binds data and
            // before the completion event is posted.
            if (divider)
            {
                Divider dividerInstance = item.ItemDivider;
                if (dividerInstance == null)
                {
                    dividerInstance = GetDivider();
                    if (dividerInstance == null)
                    {
                        return;
                    }
                    item.ItemDivider = dividerInstance;
                }
                // For example, group 1 and item 4 give the name "ItemDivider1-4".
                dividerInstance.Name = "ItemDivider" + groupIndex + "-" + itemIndex;
                dividerInstance.SizeWidth = dividerWidth;
                dividerInstance.SizeHeight = dividerHeight;
                // The bridge fills this dictionary with the divider's properties for this
                // position, and UpdateDividerProperty applies them.
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                ownBridge.GetItemDividerProperty(groupIndex, itemIndex, dictionary);
                UpdateDividerProperty(dividerInstance, dictionary);
                itemLayer.Add(dividerInstance);
                dividerInstance.UpdateLayout();
            }

            // PreBinded is consumed here. It is reset so that the next bind of this item calls the
            // bridge again.
            if (item.PreBinded == false)
            {
                FluxLogger.InfoP("++ [%d1] BindItem: [%d2][%d3] %d4,%d5", (long)ID, uid, (long)componentInstance.ID, groupIndex, itemIndex);
                ownBridge.OnBindItemComponent(componentInstance, groupIndex, itemIndex);
            }
            else
            {
                item.PreBinded = false;
                componentInstance.UpdateLayout();
            }

            // Tells the scrollable view which component, divider and sub-item IDs now belong to
            // this uid.
            RenderEvent renderEvent = new RenderEvent
            {
                requestType = RenderEvent.EType.COMPLETE_BIND_COMPONENT,
                uid = uid,
            };

            renderEvent.connectComponent.componentId = componentInstance.ID;
            if (null != item.ItemDivider)
            {
                renderEvent.connectComponent.dividerId = item.ItemDivider.ID;
            }
            renderEvent.connectComponent.subItemId = GetSubItemID(componentInstance);
            scrollableView.PostRenderEvent(renderEvent);

            BindComponentFinishHandle(componentInstance, groupIndex, itemIndex);

            // Focus is restored when the newly bound view sits at the focused position while this
            // list has focus.
            if (groupIndex == scrollableView.FocusedGroupIndex && itemIndex == scrollableView.FocusedItemIndex && IsFocused)
            {
                SetItemFocus(groupIndex, itemIndex, true);
            }

            // The collapsed state from the item flags is reported on every bind, so a recycled
            // view picks up this item's state.
            bool collapsed = (item.itemFlags & NListBridge.ItemFlags.Collapsed) != 0;
            OnItemViewCollapsedStateChanged(groupIndex, itemIndex, collapsed);
        }

        /// <param name="isRemove">If false, unbinding component is registered to recycler.</param>
        private void UnbindComponent(int uid, bool isRemove = true)
        {
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("ownBridge is null. return");
                return;
            }
            FluxExLogger.DebugP("uid:%d1 isRemove:%d2", uid, isRemove ? 1 : 0);

            ListItem item = null;
            // Items that were deleted before their unbind ran are no longer found through
            // IndexFromUID, so they are looked up in deletedItems first.
            if (0 < deletedItems.Count)
            {
                foreach (ListItem i in deletedItems)
                {
                    if(i.UID == uid)
                    {
                        item = i;
                        /// NOTE: "deletedItems" list is used to fire the unbind for the item which has already been 
                        ///      deleted before the item gets a chance to call unbind. Therefore removing item from 
                        ///      "deletedItems" on usage is preferred. 
                        deletedItems.Remove(i);
                        break;
                    }
                }
            }

            // Not a deleted item, so the live item is resolved through its index in itemList.
            if (item == null)
            {
                int index = IndexFromUID(uid);
                if (index < 0)
                {
                    FluxExLogger.ErrorP("MODIFY can't find uid:(%d1)", uid);
                    return;
                }
                item = itemList.ElementAtOrDefault(index);
                if (item == null)
                {
                    FluxExLogger.ErrorP("ListItem at (%d1) is null", index);
                    return;
                }
            }

            UnbindComponent(item, isRemove);
            // The item leaves the loaded set only after its view and divider have been released.
            loadedItems.Remove(item);
        }

        /// <summary>
        /// Releases an item's view and divider. The bridge is always told about the view before it
        /// is destroyed or pooled. A pooled view is hidden with opacity 0 and loses focus, so it
        /// does not show or hold focus while idle.
        /// </summary>
        private void UnbindComponent(ListItem item, bool isRemove = true)
        {
            ComponentBase componentInstance = item.ItemView;
            if (componentInstance != null)
            {
                FluxLogger.InfoP("-- [%d1] UnbindItem: [%d2][%d3] isRemove: [%d4] ", (long)ID, (long)item.UID, (long)componentInstance.ID, global::System.Convert.ToInt32(isRemove));
                string type = item.ViewType;
                ownBridge.OnUnBindComponent(type, componentInstance);
                if (isRemove)
                {
                    DestroyItem(item);
                }
                else
                {
                    componentInstance.Opacity = 0;
                    Component c = componentInstance as Component;
                    if (null != c)
                    {
                        c.Focused = false;
                    }
                    // With the global recycler enabled, the view goes to the shared pool.
                    // Otherwise it goes to the local pool, and it is destroyed if the local pool
                    // refuses it.
                    if (GlobalRecyclerEnabled)
                    {
                        Recycler.Instance.Push(type, componentInstance);
                    }
                    else
                    {
                        if (false == localRecycler.LocalPush(type, componentInstance))
                        {
                            DestroyItem(item);
                        }
                    }
                }
            }

            // Dividers are removed from the item layer and disposed here, not pushed to a pool.
            Component divider = item.ItemDivider;
            if (divider != null)
            {
                itemLayer.Remove(divider);
                divider.Dispose();
            }

            // All binding fields are cleared so the same ListItem can be bound again from scratch.
            // Clearing PreBinded stops a stale pre-bind from skipping the bridge call on the next
            // bind.
            item.ItemView = null;
            item.ItemDivider = null;
            item.ViewType = null;
            item.PreBinded = false;
        }

        /// <summary>
        /// Resizes a bound view and its divider after the geometry of the item identified by uid
        /// changes. An item without a view is logged and skipped.
        /// </summary>
        private void UpdateComponentSize(int uid, int width, int height, int dividerWidth, int dividerHeight)
        {
            int index = IndexFromUID(uid);
            if (index < 0)
            {
                FluxExLogger.ErrorP("[%d1] BindComponentUID EXCEPTION !! >>>>>>>>>> I can't find uid(%d2)", ID, uid);
                return;
            }

            ListItem item = itemList.ElementAtOrDefault(index);
            if (item == null || item.ItemView == null)
            {
                FluxExLogger.ErrorP("[%d1] ListItem at (%d2) is null", ID, index);
                return;
            }

            ComponentBase component = item.ItemView;

            // The comparison is made against the requested size before any assignment, so layout
            // is refreshed even when the resize policy blocks the new value. For example, a
            // current width of 300 and a requested width of 320 give true.
            bool needUpdateLayout = !component.SizeWidth.Equals(width) || !component.SizeHeight.Equals(height);
            if (component.LayoutParam.WidthResizePolicy == ResizePolicyTypes.Fixed ||
                component.LayoutParam.WidthResizePolicy == ResizePolicyTypes.FillToParent)
            {
                component.SizeWidth = width;
            }
            if (component.LayoutParam.HeightResizePolicy == ResizePolicyTypes.Fixed ||
                component.LayoutParam.HeightResizePolicy == ResizePolicyTypes.FillToParent)
            {
                component.SizeHeight = height;
            }
            FluxExLogger.InfoP("[%d1] item:[%d2][%s1] WidthResizePolicy:[%d3] HeightResizePolicy:[%d4] needUpdateLayout:%d5",
                (long)ID, (long)component.ID, (int)component.LayoutParam.WidthResizePolicy, (int)component.LayoutParam.HeightResizePolicy, global::System.Convert.ToInt32(needUpdateLayout), component.Name);
            if (needUpdateLayout)
            {
                component.UpdateLayout();
            }

            // The divider is resized and laid out again without checking whether its size changed.
            if (item.ItemDivider != null)
            {
                item.ItemDivider.SizeWidth = dividerWidth;
                item.ItemDivider.SizeHeight = dividerHeight;
                item.ItemDivider.UpdateLayout();
            }
        }

        /// <summary>
        /// Only the width is applied to the group title, and the height is just logged. A missing
        /// group, or a title that is not a ComponentBase, leaves nothing to update.
        /// </summary>
        private void UpdateGroupTitleSize(int groupIndex, int width, int height)
        {
            FluxLogger.InfoP("[%d1]  groupIndex: [%d2] width: %d3, height: %d4", (long)ID, groupIndex, width, height);
            GroupItem data;
            if (groupTable.TryGetValue(groupIndex, out data))
            {
                ComponentBase component = data.GroupTitle as ComponentBase;
                if (component != null)
                {
                    component.SizeWidth = width;
                    component.UpdateLayout();
                }
            }
        }
    }
}
