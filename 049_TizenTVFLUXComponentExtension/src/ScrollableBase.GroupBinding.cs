/*
 * Runs the UI side of a two-way event exchange with a scrollable renderer. ProcessEvent pulls
 * queued MainEvents within a short time budget and routes each one to a bind, unbind, update or
 * notification handler. The group bind methods share one GroupItem per group index in groupTable:
 * they reuse that group's title, divider or background, or recycle or create one, attach it to a
 * layer and post a RenderEvent with its component ID so scrollableView can connect it. The unbind
 * methods detach the part and clear the slot in the GroupItem, which stays in the table. Items are
 * resolved from UIDs to itemList positions and then to group and item indexes.
 */
using System; 
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.Component.Extension.NListBridge;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class ScrollableBase : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Reuses the group's existing background, or asks the bridge to create one. If the bridge
        /// returns null, the group entry stays with no background and no completion event is
        /// posted.
        /// </summary>
        private void BindGroupBackground(int groupIndex)
        {
            Component component = null;
            if (groupTable.TryGetValue(groupIndex, out GroupItem groupItem))
                component = groupItem.GroupBackground;
            else
            {
                // A group entry is created lazily on the first bind of any of its parts, so title,
                // divider and background of one group share this GroupItem.
                groupItem = new GroupItem();
                groupTable[groupIndex] = groupItem;
            }

            if (component == null)
            {
                component = ownBridge.OnCreateGroupBackground();
                groupItem.GroupBackground = component;
                if (groupItem.GroupBackground == null)
                    return;
            }

            // The background is added to bgLayer before LowerToBottom, so it ends up beneath
            // everything else already in that layer.
            bgLayer.Add(component);
            component.LowerToBottom();

            // Reports the background's component ID and pixel size to the renderer. The int casts
            // truncate, so a width of 120.7 is sent as 120.
            RenderEvent ev = new RenderEvent() { requestType = RenderEvent.EType.COMPLETE_BIND_GROUPBACKGROUND };
            ev.indexGroup = groupIndex;
            ev.connectComponent.componentId = component.ID;
            ev.connectComponent.width = (int)component.SizeWidth;
            ev.connectComponent.height = (int)component.SizeHeight;
            scrollableView.PostRenderEvent(ev);
        }

        /// <summary>
        /// Does nothing if the group is unknown or has no background. Otherwise it detaches the
        /// background and hands it to the bridge's destroy callback. The GroupItem entry itself
        /// remains in groupTable.
        /// </summary>
        private void UnBindGroupBackground(int groupIndex)
        {
            if (!groupTable.TryGetValue(groupIndex, out GroupItem groupItem))
                return;

            if (groupItem.GroupBackground == null)
                return;

            Component component = groupItem.GroupBackground;
            bgLayer.Remove(component);
            ownBridge.OnDestroyGroupBackground(component);
            groupItem.GroupBackground = null;
        }

        /// <summary>
        /// Reuses the group's title, else pops a recycled one of the bridge's view type, else
        /// creates one through the bridge. Only freshly created titles get IsScalable and, for
        /// TextBox, preset initialisation; recycled ones keep their earlier setup. A result that is
        /// not a Component leaves GroupTitle null and the method returns early.
        /// </summary>
        private void BindGroupTitle(int groupIndex, int width, int height)
        {
            FluxLogger.InfoP("[%d1] +++ groupIndex: [%d2] width: %d3, height: %d4", ID, groupIndex, width, height, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "TV.FLUX.Component", "/home/abuild/rpmbuild/BUILD/csapi-tv-flux-component-extension-1.0.110/Tizen.TV.FLUX.Component.Extension/src/Pattern/ScrollableBase.cs", "BindGroupTitle", 4287);
            ComponentBase component = null;
            if (groupTable.TryGetValue(groupIndex, out GroupItem groupItem))
                component = groupItem.GroupTitle;
            else
            {
                groupItem = new GroupItem();
                groupTable[groupIndex] = groupItem;
            }

            if (component == null)
            {
                string viewType = ownBridge.GetGroupTitleType(groupIndex);
                // LocalPop returns true and fills component by ref when a recycled title of this
                // view type is available.
                if (!titleTextRecycler.LocalPop(viewType, ref component))
                {
                    component = ownBridge.OnCreateGroupTitleComponent(viewType);
                    if (component != null)
                        component.IsScalable = IsScalable;
                    if (component is TextBox tb)
                        listPresetBase.InitializeGroupTitle(tb);
                }
                groupItem.GroupTitle = component as Component;
                if (groupItem.GroupTitle == null)
                    return;
            }

            // The name carries the group index, for example "GroupTitle3" for group 3.
            component.Name = "GroupTitle" + groupIndex.ToString();
            component.SizeWidth = width;
            component.SizeHeight = height;
            itemLayer.Add(component);
            // The bridge binds data after the title has its size and is already in itemLayer.
            ownBridge.OnBindGroupTitle(groupItem.GroupTitle, groupIndex);

            // When the focused group's title is rebound, for example after scrolling back to it,
            // focus styling is reapplied, but only while this list itself holds focus.
            if (groupIndex == scrollableView.FocusedGroupIndex && IsFocused)
                UpdateGroupTitleFocus(groupIndex, true, false);

            RenderEvent ev = new RenderEvent() { requestType = RenderEvent.EType.COMPLETE_BIND_GROUP_NAME };
            ev.indexGroup = groupIndex;
            ev.connectComponent.componentId = component.ID;
            // Unlike the background reply, the title reply carries unit sizes rather than pixel
            // sizes.
            ev.connectComponent.width = component.UnitSizeWidth;
            ev.connectComponent.height = component.UnitSizeHeight;
            scrollableView.PostRenderEvent(ev);
        }

        /// <summary>
        /// Returns the title to titleTextRecycler under the view type the bridge reports for this
        /// group at unbind time. BindGroupTitle pops with the same key when the bridge reports the
        /// same type.
        /// </summary>
        private void UnbindGroupTitle(int groupIndex)
        {
            FluxLogger.InfoP("[%d1] --- groupIndex: [%d2]", ID, groupIndex, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "TV.FLUX.Component", "/home/abuild/rpmbuild/BUILD/csapi-tv-flux-component-extension-1.0.110/Tizen.TV.FLUX.Component.Extension/src/Pattern/ScrollableBase.cs", "UnbindGroupTitle", 4344);
            if (!groupTable.TryGetValue(groupIndex, out GroupItem groupItem))
                return;

            if (groupItem.GroupTitle == null)
                return;

            ComponentBase comp = groupItem.GroupTitle;
            itemLayer.Remove(comp);
            titleTextRecycler.Push(ownBridge.GetGroupTitleType(groupIndex), comp);
            groupItem.GroupTitle = null;
        }

        /// <summary>
        /// A divider comes from GetDivider when the group has none, and its properties are re-read
        /// from the bridge on every bind. If GetDivider yields null, nothing is added and no
        /// completion event is posted.
        /// </summary>
        private void BindGroupDivider(int groupIndex, int width, int height)
        {
            FluxLogger.InfoP("[%d1] ++ groupIndex: [%d2]", ID, groupIndex, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "TV.FLUX.Component", "/home/abuild/rpmbuild/BUILD/csapi-tv-flux-component-extension-1.0.110/Tizen.TV.FLUX.Component.Extension/src/Pattern/ScrollableBase.cs", "BindGroupDivider", 4364);
            Divider divider = null;
            if (groupTable.TryGetValue(groupIndex, out GroupItem groupItem))
                divider = groupItem.GroupDivider;
            else
            {
                groupItem = new GroupItem();
                groupTable[groupIndex] = groupItem;
            }

            if (divider == null)
            {
                divider = GetDivider();
                if (divider == null)
                    return;
                groupItem.GroupDivider = divider;
            }

            divider.Name = "GroupDivider" + groupIndex.ToString();
            divider.SizeWidth = width;
            divider.SizeHeight = height;

            // A fresh map is used on each bind, so keys the bridge leaves out leave the matching
            // divider properties unchanged.
            Dictionary<string, object> propertyMap = new Dictionary<string, object>();
            ownBridge.GetGroupDividerProperty(groupIndex, propertyMap);
            UpdateDividerProperty(divider, propertyMap);

            itemLayer.Add(divider);
            // The layout is updated after the divider joins itemLayer, so the new size and
            // properties take effect before the renderer is told.
            divider.UpdateLayout();

            // The divider reply carries only the component ID, with no size.
            RenderEvent ev = new RenderEvent() { requestType = RenderEvent.EType.COMPLETE_BIND_GROUPDIVIDER, indexGroup = groupIndex };
            ev.groupDivider.componentId = divider.ID;
            scrollableView.PostRenderEvent(ev);
        }

        /// <summary>
        /// Dividers are disposed rather than recycled, so the next bind for this group obtains a
        /// new one through GetDivider.
        /// </summary>
        private void UnbindGroupDivider(int groupIndex)
        {
            FluxLogger.InfoP("[%d1] -- groupIndex: [%d2]", ID, groupIndex, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "TV.FLUX.Component", "/home/abuild/rpmbuild/BUILD/csapi-tv-flux-component-extension-1.0.110/Tizen.TV.FLUX.Component.Extension/src/Pattern/ScrollableBase.cs", "UnbindGroupDivider", 4409);
            if (!groupTable.TryGetValue(groupIndex, out GroupItem groupItem))
                return;

            if (groupItem.GroupDivider == null)
                return;

            Component comp = groupItem.GroupDivider;
            itemLayer.Remove(comp);
            comp.Dispose();

            groupItem.GroupDivider = null;
        }

        /// <summary>
        /// Applies only the recognised keys. The size values are unboxed with a direct cast and
        /// must be boxed ints; a boxed long or double throws InvalidCastException. A color chip
        /// that is not a string becomes null, and UnitPadding is applied only when the value is an
        /// Extents.
        /// </summary>
        private void UpdateDividerProperty(Divider divider, Dictionary<string, object> propertyMap)
        {
            if (propertyMap.TryGetValue("UnitSizeHeight", out var heightValue))
                divider.UnitSizeHeight = (int)heightValue;
            if (propertyMap.TryGetValue("UnitSizeWidth", out var widthValue))
                divider.UnitSizeWidth = (int)widthValue;
            if (propertyMap.TryGetValue("MainColorChip", out var colorChipValue))
                divider.MainColorChip = colorChipValue as string;
            if (propertyMap.TryGetValue("SubColorChip", out var subColorChipValue))
                divider.SubColorChip = subColorChipValue as string;
            if (propertyMap.TryGetValue("UnitPadding", out var valueObj) && valueObj is Extents extents)
                divider.UnitPadding = extents;
        }

        /// <summary>
        /// Binds a batch of items and answers with two parallel arrays. Entry i holds the UID and
        /// the component ID that GetBindComponentID returned for it, which is 0 on failure. The
        /// reply's group index is taken from the first entry only, and an empty batch posts no
        /// reply.
        /// </summary>
        private void BindGroupComponents(MainEvent ev)
        {
            int count = ev.bindGroupComponents.Count;
            if (count <= 0)
                return;

            int[] arrayUID = new int[count];
            uint[] arrayID = new uint[count];

            for (int i = 0; i < count; i++)
            {
                arrayUID[i] = ev.bindGroupComponents[i].uids;
                arrayID[i] = GetBindComponentID(ev.bindGroupComponents[i].uids, ev.bindGroupComponents[i].widths, ev.bindGroupComponents[i].heights);

                // The callback is cleared right after it runs, so it fires once even if several
                // entries are flagged as the last request.
                if (lastItemBindRequestedCallback != null && ev.bindGroupComponents[i].isLastBindRequest)
                {
                    FluxExLogger.InfoP(
                    "[%d1] the last Bridge.OnBindItemView has been called.", this.ID);

                    lastItemBindRequestedCallback(this);
                    lastItemBindRequestedCallback = null;
                }
            }

            RenderEvent responseEv = new RenderEvent() { requestType = RenderEvent.EType.COMPLETE_BIND_GROUP_COMPONENTS };
            responseEv.connectGroupComponents.uIDs = arrayUID;
            responseEv.connectGroupComponents.componentIDs = arrayID;
            responseEv.connectGroupComponents.groupIndex = ev.bindGroupComponents[0].groupIndex;
            scrollableView.PostRenderEvent(responseEv);
        }

        /// <summary>
        /// Resolves the UID to its position in itemList and then to group and item indexes,
        /// returning 0 at the first failed step. A list item without a view gets one from
        /// GetComponent for the bridge's view type and is recorded in loadedItems. The view is
        /// added to its group before the bridge binds data to it, and its ID is returned to the
        /// renderer.
        /// </summary>
        private uint GetBindComponentID(int uid, int width, int height)
        {
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("ownBridge is null");
                return 0;
            }

            int index = IndexFromUID(uid);
            if (index < 0)
            {
                FluxExLogger.ErrorP("BindComponentUID EXCEPTION !! >>>>>>>>>> I can't find uid(%d1)", uid);
                return 0;
            }

            // group / item index
            if (!ConvertMultigroupIndex(index, out int groupIndex, out int itemIndex))
            {
                FluxExLogger.ErrorP("Failed to convert index gi:%d1 ii:%d2", groupIndex, itemIndex);
                return 0;
            }

            // ElementAtOrDefault yields null for an index past the end of itemList.
            ListItem listItem = itemList.ElementAtOrDefault(index);
            if (listItem == null)
            {
                FluxExLogger.ErrorP("ListItem at (%d1) is null", index);
                return 0;
            }

            if (listItem.ItemView == null)
            {
                string viewTypeName = ownBridge.GetItemViewType(groupIndex, itemIndex);
                listItem.ViewType = viewTypeName;
                listItem.ItemView = GetComponent(viewTypeName);
                loadedItems.Add(listItem);
            }

            ComponentBase itemView = listItem.ItemView;
            // Renderer sizes are forced only for FillToParent or Fixed policies. For example a
            // width of 300 is applied to a Fixed view, while a view with another policy keeps its
            // own width.
            if (itemView.LayoutParam.WidthResizePolicy ==
                ResizePolicyTypes.FillToParent || itemView.LayoutParam.WidthResizePolicy == ResizePolicyTypes.Fixed)
            {
                itemView.SizeWidth = width;
            }
            if (itemView.LayoutParam.HeightResizePolicy ==
                ResizePolicyTypes.FillToParent || itemView.LayoutParam.HeightResizePolicy == ResizePolicyTypes.Fixed)
            {
                itemView.SizeHeight = height;
            }
            // Opacity is reset to fully visible on every bind, whatever value a recycled view last
            // had.
            itemView.Opacity = 1.0f;

            AddItemView(groupIndex, itemView);

            FluxLogger.InfoP(
                "++ [%d1] BindItem: [%d2][%d3] %d4,%d5",
                ID, uid, itemView.ID, groupIndex, itemIndex);
            ownBridge.OnBindItemComponent(itemView, groupIndex, itemIndex);

            // Focus is re-applied only to the exact focused group and item, and only while this
            // list holds focus.
            if (groupIndex == scrollableView.FocusedGroupIndex && itemIndex == scrollableView.FocusedItemIndex && IsFocused)
                SetItemFocus(groupIndex, itemIndex, true);

            return itemView.ID;
        }

        /// <summary>
        /// Handles queued events until the queue yields null or about 300000 ns (0.3 ms) have
        /// passed since start. The time is checked after each event, so at least one event is
        /// always handled and one slow handler can overrun the budget.
        /// </summary>
        private void ProcessEvent()
        {
            ulong start = SteadyClock.GetNanoseconds();

            // Runs once per call, before any event is taken from GetMainEvent.
            PrepareMainEventList(ref queueR2M);

            do
            {
                MainEvent mainEvent = GetMainEvent();
                // A null event ends the loop at once, whatever time budget remains.
                if (mainEvent == null)
                {
                    FluxExLogger.InfoP("queueR2M.Get(ref req) returns true but req is null");
                    break;
                }

                // Events stamped with another renderUID are dropped. In a do-while, continue still
                // evaluates the time condition.
                if (mainEvent.renderUID != renderUID)
                    continue;

                switch (mainEvent.type)
                {
                    case MainEvent.EType.BIND_COMPONENT:
                        BindComponent(mainEvent.uid, mainEvent.width, mainEvent.height,
                            mainEvent.divider, mainEvent.dividerWidth, mainEvent.dividerHeight, mainEvent.asyncBind);

                        // This is the single-item path of the same once-only last-bind callback
                        // used by BindGroupComponents.
                        if (lastItemBindRequestedCallback != null && mainEvent.isLastBindRequest)
                        {
                            FluxExLogger.InfoP(
                            "[%d1] the last Bridge.OnBindItemView has been called.", this.ID);

                            lastItemBindRequestedCallback(this);
                            lastItemBindRequestedCallback = null;
                        }
                        break;

                    case MainEvent.EType.BIND_GROUP_COMPONENTS:
                        BindGroupComponents(mainEvent);
                        break;

                    case MainEvent.EType.UNBIND_COMPONENT:
                        UnbindComponent(mainEvent.uid, mainEvent.isRemove);
                        break;

                    case MainEvent.EType.BIND_GROUPNAME:
                        BindGroupTitle(mainEvent.groupIndex, mainEvent.width, mainEvent.height);
                        break;

                    case MainEvent.EType.UNBIND_GROUPNAME:
                        UnbindGroupTitle(mainEvent.groupIndex);
                        break;

                    case MainEvent.EType.BIND_ADDITIONAL_ITEM:
                        BindAdditionalItem(mainEvent.uid, mainEvent.groupIndex, mainEvent.itemIndex, mainEvent.width, mainEvent.height);
                        break;

                    case MainEvent.EType.UNBIND_ADDITIONAL_ITEM:
                        UnbindAdditionalItem(mainEvent.uid, mainEvent.groupIndex, mainEvent.itemIndex, false);
                        break;

                    case MainEvent.EType.BIND_GROUPDIVIDER:
                        BindGroupDivider(mainEvent.groupIndex, mainEvent.width, mainEvent.height);
                        break;

                    case MainEvent.EType.UNBIND_GROUPDIVIDER:
                        UnbindGroupDivider(mainEvent.groupIndex);
                        break;

                    case MainEvent.EType.UPDATE_ITEM_SIZE:
                        UpdateComponentSize(mainEvent.uid, mainEvent.width, mainEvent.height, mainEvent.dividerWidth, mainEvent.dividerHeight);
                        break;

                    case MainEvent.EType.UPDATE_GROUPNAME_SIZE:
                        UpdateGroupTitleSize(mainEvent.groupIndex, mainEvent.width, mainEvent.height);
                        break;

                    case MainEvent.EType.RQ_MOVE:
                        ProcessMoveFromRenderEvent(mainEvent);
                        break;

                    case MainEvent.EType.VISIBILITY_CHANGED:
                        // Both lists are allocated once and reused, then cleared per event.
                        // Subscribers therefore receive list instances whose contents are replaced
                        // on the next visibility event.
                        if (incomingTargets == null || outgoingTargets == null)
                        {
                            incomingTargets = new List<(int, int)>();
                            outgoingTargets = new List<(int, int)>();
                        }
                        incomingTargets.Clear();
                        outgoingTargets.Clear();


                        if (mainEvent.visibilityChangeItems.incomingUID.Count > 0)
                        {
                            foreach (int uID in mainEvent.visibilityChangeItems.incomingUID)
                            {

                                // UIDs are mapped to group and item pairs, and any pair with a -1
                                // group or item index is skipped.
                                int index = IndexFromUID(uID);
                                // group / item index
                                ConvertMultigroupIndex(index, out int groupIndex, out int itemIndex);
                                ListItem incomingItem = GetItem(groupIndex, itemIndex);
                                if (groupIndex == -1 || itemIndex == -1)
                                    continue;
                                incomingTargets.Add((groupIndex, itemIndex));

                            }
                        }

                        if (mainEvent.visibilityChangeItems.outgoingUID.Count > 0)
                        {
                            foreach (int uID in mainEvent.visibilityChangeItems.outgoingUID)
                            {
                                int index = IndexFromUID(uID);
                                ConvertMultigroupIndex(index, out int groupIndex, out int itemIndex);
                                if (groupIndex == -1 || itemIndex == -1)
                                    continue;
                                outgoingTargets.Add((groupIndex, itemIndex));
                            }
                        }

                        if ((incomingTargets?.Count != 0 || outgoingTargets?.Count != 0)) 
                        {
                            ItemVisibilityChanged?.Invoke(this, incomingTargets ?? Array.Empty<(int, int)>(), outgoingTargets ?? Array.Empty<(int, int)>());
                        }
                        break;

                    case MainEvent.EType.EDIT_MODE_ITEM_MOVED:
                        // Item moves are forwarded only in edit mode. The parameters are the
                        // group, the source index, the target index and -1.
                        if (scrollableView.IsEditMode && listEventHandlers is not null)
                        {
                            listEventHandlers(this, new() { EventType = NList.ListEventType.ItemMoved, param = new int[] { mainEvent.editModeGroupIndex, mainEvent.editModeFromItemIndex, mainEvent.editModeToItemIndex, -1 }, data = new object[2] });
                        }
                        break;
                    case MainEvent.EType.FOCUSED_COLUMN_CHANGED:
                        if (listPresetBase.ScrollBar != null)
                            UpdateScrollBarValue(mainEvent.totalColumnCount, mainEvent.focusedColumnIndex);
                        if (listPresetBase.Pagination != null)
                        {
                            // A ceiling division: for 7 columns with ColCount 3, (7 - 1) / 3 + 1 =
                            // 3 pages. CurrentStep is zero-based, so focused column 4 gives 4 / 3
                            // = page 1.
                            listPresetBase.Pagination.TotalStep = (mainEvent.totalColumnCount - 1) / scrollableView.ColCount + 1;  // Ceil(2.3) = 3
                            listPresetBase.Pagination.CurrentStep = mainEvent.focusedColumnIndex / scrollableView.ColCount;
                        }
                        break;

                    case MainEvent.EType.BIND_GROUPBACKGROUND:
                        BindGroupBackground(mainEvent.groupIndex);
                        break;

                    case MainEvent.EType.UNBIND_GROUPBACKGROUND:
                        UnBindGroupBackground(mainEvent.groupIndex);
                        break;

                    case MainEvent.EType.FOCUSED_ITEM_POSITION_CHANGED:
                        if (focusedItemPositionChanged != null)
                        {
                            // Converts the item's list-relative y to a screen position by adding
                            // the list area's screen Y and subtracting the top padding in pixels.
                            // For example 100 + 250 - 30 = 320. The result is reported both in
                            // pixels and in units.
                            int screenPositionY = (int)listPresetBase.ListArea.ScreenPosition.Y + mainEvent.y - DisplayMetrics.Instance.UnitToPixel(unitPadding.Top);
                            var eventArgs = new FocusedItemPositionChangedEventArgs()
                            {
                                GroupIndex = mainEvent.groupIndex,
                                ItemIndex = mainEvent.itemIndex,
                                PixelSizeHeight = mainEvent.height,
                                UnitSizeHeight = PixelToUnit(mainEvent.height),
                                PixelScreenPositionY = screenPositionY,
                                UnitScreenPositionY = PixelToUnit(screenPositionY),
                            };
                            focusedItemPositionChanged(this, eventArgs);
                        }
                        break;
                    case MainEvent.EType.LOAD_ITEMS_FINISHED:
                        {
                            // Once loading finishes, the focused item's view is raised above its
                            // siblings. This happens only while focused, with focus effects
                            // enabled and without the SuppressRaiseViewOnFocus flag on the item.
                            if (IsFocused)
                            {
                                ListItem item = GetItem(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);
                                FluxExLogger.InfoP(
                                    "[%d1][%s1] focus: {%d2},{%d3} itemFlags: {%d4}",
                                    ID, scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, (int)(item == null ? ItemFlags.None : item.itemFlags), 9999999L, Name);
                                if (item == null || item.ItemView == null)
                                    break;
                                if (InputDeviceManager.Instance.FocusEffectEnabled && (item.itemFlags & ItemFlags.SuppressRaiseViewOnFocus) == 0)
                                {
                                    item.ItemView.RaiseToTop();
                                    FluxExLogger.InfoP(
                                    "[%d1][%s1] raise: {%d2},{%d3} {%d4}",
                                        ID, scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, item.ItemView.ID, 9999999L, Name);
                                }
                                break;
                            }
                            break;
                        }
                    case MainEvent.EType.BANNER_ITEM_SWITCH_FINISHED:
                        FinishSwitchMotion(mainEvent.groupIndex, mainEvent.itemIndex);
                        break;

                    case MainEvent.EType.BANNER_EXPAND_OR_REVERT_FINISHED:
                        FinishExpandRevertMotion(mainEvent.groupIndex, mainEvent.itemIndex);
                        break;

                    case MainEvent.EType.MOVE_PAGE_FINISHED:
                        ProcessPageMoveFinished(mainEvent.movePage.isHorizontal);
                        break;

                    default:
                        break;
                }

                // If the clock read zero before the loop, the budget starts counting from the end
                // of the first handled event instead.
                if (start == 0)
                    start = SteadyClock.GetNanoseconds();

            } while ((SteadyClock.GetNanoseconds() - start) < 300000);
        }

        /// <summary>
        /// Empty hooks for derived lists that handle bind completion and banner switch or expand
        /// motions. In this base class they do nothing.
        /// </summary>
        internal virtual void BindComponentFinishHandle(ComponentBase itemView, int groupIndex, int itemIndex) { }
        internal virtual void FinishSwitchMotion(int preIndex, int curIndex) { }
        internal virtual void FinishExpandRevertMotion(int preIndex, int curIndex) { }

        /// <summary>
        /// The base class reports no sub-item, returning 0.
        /// </summary>
        internal virtual uint GetSubItemID(ComponentBase itemView) { return 0; }

        /// <summary>
        /// The base class always asks for the collapse state to be checked.
        /// </summary>
        internal virtual bool NeedCheckCollapseState()
        {
            return true;
        }

        /// <summary>
        /// Each tick while dragging against a side moves the dragged item one step toward that
        /// side. Outside drag mode, or with no side, it stops the timer and returns false.
        /// </summary>
        internal virtual bool OnDragHoldTimerTick(object source, Timer.TickEventArgs e)
        {
            if (!scrollableView.IsDraggingMode || scrollableView.DragToSideType == ScrollableLayout.SideType.NONE)
            {
                this.dragHoldTimer?.Stop();
                return false;
            }

            int dragFromIndex = scrollableView.DragItemInfo.Item.ItemIndex;
            // For example, dragging item 4 toward START targets 3, and toward END targets 5.
            int dragToIndex = scrollableView.DragToSideType == ScrollableLayout.SideType.START ? dragFromIndex - 1 : dragFromIndex + 1;

            // Targets outside the edit-mode range return false without stopping the timer.
            if (dragToIndex < editModeRangeStart || dragToIndex > editModeRangeEnd)
                return false;

            // After moving, the edit-mode arrows are updated for the new position and rendering is
            // refreshed with 2000 passed to UpdateRendering.
            Move(scrollableView.DragItemInfo.Item.GroupIndex, dragFromIndex, dragToIndex, true);
            this.EditModeArrowController.UpdateVisiblity(dragToIndex);
            UpdateRendering(2000);

            return true;
        }

        /// <summary>
        /// Copies only the templates, sources and item size that are non-null, so a null field
        /// never clears a value the bridge already holds. TitleUnitHeight is copied every time.
        /// </summary>
        private void SetBindableBridge(NBindableBridge bindableBridge)
        {
            if (this.itemTemplate != null)
                bindableBridge.ItemTemplate = this.itemTemplate;
            if (this.itemsSource != null)
                bindableBridge.ItemsSource = this.itemsSource;
            if (this.titleTemplate != null)
                bindableBridge.TitleTemplate = this.titleTemplate;
            if (this.titlesSource != null)
                bindableBridge.TitlesSource = this.titlesSource;
            if (this.itemUnitSize != null)
                bindableBridge.ItemUnitSize = this.itemUnitSize;
            bindableBridge.TitleUnitHeight = this.titleUnitHeight;
        }

        /// <summary>
        /// Returns -1 when the index is outside itemList.
        /// </summary>
        private int UIDFromIndex(int index)
        {
            return itemList.ElementAtOrDefault(index)?.UID ?? -1;
        }

        /// <summary>
        /// A linear search from the start of itemList that returns -1 when no item has the UID.
        /// Each batch bind and visibility change performs one such scan per UID.
        /// </summary>
        private int IndexFromUID(int uid)
        {
            return itemList.FindIndex(0, item => item.UID == uid);
        }
    }
}
