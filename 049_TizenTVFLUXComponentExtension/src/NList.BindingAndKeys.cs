/*
 * Binds and unbinds item components for this list by uid and handles left/right key navigation.
 * BindComponentUID finds the entry in MAIN.NItems, attaches either its existing component or one
 * obtained for the bridge-reported type, and adds any group divider. It posts render events to
 * scrollableView, lets ownBridge fill the content, and settles focus and stacking order.
 * UnbindComponentUID reverses this: it clears group titles and dividers where needed and returns
 * the component to the global or local recycler. Key handling turns Left/Right into focus moves,
 * or into bridge MOVE requests in edit mode, and switches the long-press curve motion on and off
 * through scrollableView.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// The class to create NList control.
    /// </summary>
    /// <since_tizen>TV* 3</since_tizen>
    public partial class NList : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// ev.linearIndex is only a hint. It is used when the item stored there carries the same
        /// uid; otherwise the index is found again with FindIndexByUID. For example, if
        /// ev.linearIndex is 5 but NItems[5] has uid 12 and ev.uid is 17, the list is searched for
        /// 17.
        /// </summary>
        private void BindComponentUID(MainEvent ev)
        {
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("RECYCLER ownBridge is null return");
                return;
            }

            int uid = ev.uid;
            float scale = ev.scale;
            bool division = ev.divider;
            bool asyncBind = ev.asyncBind;

            // Clone events are handed off entirely, so none of the bind steps below run for them.
            if (ev.isCloneItem)
            {
                BindCloneComponentUID(ev);
                return;
            }

            int linearIndex = ev.linearIndex;
            var item = MAIN.NItems.ElementAtOrDefault(ev.linearIndex);
            if ((item == null) || (item.uid != uid))
            {
                linearIndex = FindIndexByUID(uid);
                item = MAIN.NItems.ElementAtOrDefault(linearIndex);
            }
            // A failed uid search gives a negative index, and ElementAtOrDefault returns null for
            // it, so both the index and the item are checked before use.
            if (linearIndex < 0)
            {
                FluxExLogger.ErrorP("BindComponentUID EXCEPTION !! >>>>>>>>>> I can\'t find uid(%d1)", uid);
                return;
            }

            int groupIndex, itemIndex;
            if (ConvertMultigroupIndex(linearIndex, out groupIndex, out itemIndex) == false)
            {
                FluxExLogger.ErrorP("Failed to convert index gi:%d1 ii:%d2", groupIndex, itemIndex);
                return;
            }

            if (item == null)
            {
                FluxExLogger.ErrorP("Failed to get item, index:%d1", linearIndex);
                return;
            }

            // While scrolling is paused, a first-time bind is queued in pendingBindRequest keyed
            // by uid; an item that already has a component or a completed bind proceeds. A second
            // queued request for the same uid replaces the one already queued.
            if (scrollableView.Pause)
            {
                if (item.completeBind == false && item.comp == null)
                {
                    FluxExLogger.InfoP("%s1 [BindComponent] paused. added to pending list!! Name %s2, UID:%d1, groupIndex:%d2, itemIndex:%d3", uid, groupIndex, itemIndex, Name);
                    pendingBindRequest[ev.uid] = ev;
                    return;
                }
            }
            string tag = "";
            FluxExLogger.InfoP("%s1 [%d1][%d2] [BindComponent] Name %s2, UID:%d3, groupIndex:%d4, itemIndex:%d5", tag, ID, scrollableView.ID, Name, uid, groupIndex, itemIndex);
            Component childView = item.comp;
            // A new component is requested only when the item has none. The bridge-reported type
            // is stored on the item because UnbindComponentUID later uses it as the recycler key
            // and passes it to OnUnBindComponent.
            if (childView == null)
            {
                string type = ownBridge.GetItemViewType(groupIndex, itemIndex);
                item.type = type;
                FluxExLogger.DebugP("%s1 [BindComponent] Type %s2, UID:%d1, groupIndex:%d2, itemIndex:%d3", uid, groupIndex, itemIndex, tag, type);
                childView = GetComponent(type);
                if (childView == null)
                {
                    // A null from GetComponent is treated as an error that stops the bind with an
                    // exception, not as a logged early return.
                    throw new InvalidOperationException("component cannot be null");
                }
            }

            item.comp = childView;

            // Any position left over from a component's earlier use is replaced by a point far
            // outside the list before it is added and shown.
            childView.PositionX = -999999;
            childView.PositionY = -999999;

            // A divider is bound only when the view has a non-zero group gap and the event asks
            // for one; BindGroupDivider itself skips groups that already have a divider.
            if (scrollableView.groupGapPixel != 0 && division == true)
            {
                FluxExLogger.InfoP("BindGroupDivider ID:%d1 S.ID:%d2 Name:%s1, GroupIndex:(%d3)", ID, scrollableView.ID, groupIndex, Name);
                BindGroupDivider(uid, groupIndex, item);
            }

            if (ownBridge != null && !ownBridge.ListInfo.UseLocalRecycler)
            {
                FluxExLogger.InfoP("%s1 SendEvent M2R COMPLETE_BIND_COMPONENT ################ ID:%d1 UID:%d2 linearIndex:%d3", tag, childView.ID, uid, linearIndex);
            }
            // The render side is told which component ID now belongs to this uid and linear index.
            // This event is queued before the component joins itemArea and before the bridge bind
            // callback runs.
            RenderEvent completeBindComponent = new RenderEvent
            {
                requestType = RenderEvent.EType.COMPLETE_BIND_COMPONENT,
                linearIndex = linearIndex,
                uid = uid
            };
            completeBindComponent.connectComponent.componentId = childView.ID;
            scrollableView.PutRenderEvent(completeBindComponent);

            FluxExLogger.DebugP("%s1 RealUpdate ################ 1 ID:%d1", tag, childView.ID);
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("ownBridge is null");
                return;
            }

            itemArea.Add(childView);

            // completeBind is set only after the bridge has bound the content. While scrolling is
            // paused, that flag lets a rebind of this item go ahead instead of being queued.
            ownBridge.OnBindItemComponent(childView, groupIndex, itemIndex);

            item.completeBind = true;

            // A width that differs from the expected unit width is only logged; layout is not
            // corrected here.
            if (((FluxView)childView).UnitSizeWidth != item.expectedUnitSizeWidth)
            {
                FluxExLogger.WarnP("[%d1] [UID:%d2][ID:%d3] ExpectedUnitSize != UnitSizeWidth Index:%d4-%d5", ID, uid, childView.ID, groupIndex, itemIndex);
            }

            // The callback is cleared after it runs, so it fires at most once for each assignment,
            // on the first bind event flagged as the last request.
            if ((LastItemBindRequestedCallback != null) && (ev.isLastBindRequest))
            {
                FluxExLogger.InfoP("[%d1] the last Bridge.OnBindItemView has been called. compID:{%d2}", ID, childView.ID);
                LastItemBindRequestedCallback(this);
                LastItemBindRequestedCallback = null;
            }

            FluxExLogger.DebugP("RealUpdate ################ 2", tag);
            // Focus is applied only when the list holds focus and the item was marked as needing
            // it. SetFocus runs only if this index is the current focus index and the component is
            // not already focused. The component is raised and needFocus is cleared either way,
            // while every other bound component is lowered to the bottom.
            if (scrollableView.FlagFocus == true && item.needFocus)
            {
                if (item.comp.Focused)
                {
                    FluxExLogger.ErrorP("[%d1] Component.Focused is true but trying SetFocus", item.comp.ID);
                }
                else
                {
                    if (linearIndex == scrollableView.CurrentFocusIndex)
                    {
                        FluxExLogger.DebugP("[SETFOCUS] SetFocus is called Comp ID [%d1]", item.comp.ID);
                        item.comp.SetFocus();
                        UpdateGraphicZoomGeometryInfo(linearIndex, false, true);
                    }
                }
                item.comp.RaiseToTop();
                item.needFocus = false;
            }
            else
            {
                item.comp.LowerToBottom();
            }

            childView.Show();

            int focusedIndex = scrollableView.CurrentFocusIndex;
            FluxExLogger.DebugP("%s1 >>>>>>>> BINDED !!%d1/%d2 needToMoveInFocus:%d3", tag, groupIndex, itemIndex, needToMoveInFocus == true ? 1 : 0);
            // If a focus move was waiting on this item, the focus update is repeated now that the
            // focused index has a bound component.
            if (focusedIndex == linearIndex && needToMoveInFocus)
            {
                UpdateFocus(focusedIndex, false, true, false, false);
            }
            FluxExLogger.DebugP("PAIR BindComponemt %s1-%d1 UID:%d2, ComponentID:%d3 NAME:%s2", Name, linearIndex, uid, item.comp.ID, childView.Name);
        }

        private void BindCloneComponentUID(MainEvent ev)
        {
        }

        /// <summary>
        /// isRemove defaults to true; isClone sends the call to the clone path. Items without an
        /// attached component are left untouched, so repeating an unbind for the same uid does
        /// nothing after the first.
        /// </summary>
        private void UnbindComponentUID(int uid, bool isRemove = true, bool isClone = false)
        {
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("ownBridge is null. return");
                return;
            }
            if (isClone)
            {
                UnbindCloneComponentUID(uid, false);
                return;
            }
            FluxExLogger.DebugP("uid:%d1 isRemove:%d2", uid, isRemove == true ? 1 : 0);
            var index = FindIndexByUID(uid);
            if ((index < 0) || (index >= MAIN.NItems.Count))
            {
                FluxExLogger.ErrorP("MODIFY can't find uid:(%d1)", uid);
                return;
            }
            var item = MAIN.NItems.ElementAtOrDefault(index);
            if (item == null)
            {
                FluxExLogger.ErrorP("NListItem at (%d1) is null", index);
                return;
            }
            Component comp = item.comp;
            int groupIndex, itemIndex;
            ConvertMultigroupIndex(index, out groupIndex, out itemIndex);
            if (!ownBridge.ListInfo.UseLocalRecycler)
            {
                FluxExLogger.InfoP("[UnBindComponent] Name %s1, UID:%d1, groupIndex:%d2, itemIndex:%d3", uid, groupIndex, itemIndex, Name);
            }
            if (comp != null)
            {
                FluxExLogger.DebugP("PAIR UnbindComponemt %s1-%d1 UID:%d2, ComponentID:%d3  isRemove:%d4 NAME:%s2", Name, index, uid, item.comp.ID, isRemove == true ? 1 : 0, comp.Name);
                item.comp = null;
                // On removal, if this group has at most one item, its title and clone title are
                // unbound. The divider before it, at groupIndex - 1, is also removed when the next
                // group is absent or empty. Example: removing the only item of group 2 when there
                // is no group 3 unbinds the divider of group 1.
                if (isRemove && GroupItemCount[groupIndex] <= 1)
                {
                    var groupItem = GetGroupItem(groupIndex);
                    UnbindGroupTitle(groupItem, true);
                    UnbindCloneGroupTitle(groupItem, groupIndex, false);

                    var isLastItemInGroup = GroupItemCount.ContainsKey(groupIndex + 1) ? GroupItemCount[groupIndex + 1] < 1 : true;
                    if (isLastItemInGroup)
                    {
                        UnbindGroupDivider(groupIndex - 1);
                    }
                }
                FluxExLogger.DebugP("Group/Item Index:%d1/%d2", groupIndex, itemIndex);

                // The type is read before the bridge callback and reused as the recycler key, so
                // the component goes back into the pool it was taken from.
                string type = item.type;
                ownBridge.OnUnBindComponent(type, comp);
                item.completeBind = false;
                ((FluxView)comp).Scale = new Vector3(1, 1, 1);

                // Removals go to the shared Recycler when global recycling is enabled. Every other
                // unbind goes to the local recycler, and if it refuses the component, the bridge
                // destroys it.
                if (isRemove && GlobalRecyclerEnabled)
                {
                    comp.Hide();
                    comp.Unparent();
                    Recycler.Instance.Push(type, comp);
                    FluxExLogger.DebugP("Recycler.Push:%d1", localRecycler.Count(type));
                }
                else
                {
                    comp.Hide();
                    comp.Unparent();
                    if (!localRecycler.LocalPush(type, comp))
                    {
                        ownBridge.OnDestroyItemComponent(comp);
                    }
                    FluxExLogger.DebugP("localRecycler.Push:%s1, %d1", localRecycler.Count(type), type);
                }

                // A clone item showing the same uid is unbound along with the original.
                if (MAIN.NCloneItem.uid == uid)
                {
                    UnbindCloneComponentUID(MAIN.NCloneItem.uid);
                }
            }
        }

        private void UnbindCloneComponentUID(int uid, bool isRemove = true)
        {
        }

        /// <summary>
        /// Each group keeps at most one divider in its group item. The height defaults to 26 units
        /// unless the bridge supplies UnitSizeHeight, which must be a boxed int or the unboxing
        /// cast throws.
        /// </summary>
        private void BindGroupDivider(int uid, int groupIndex, NListItem item)
        {
            if (item == null || groupIndex < 0)
            {
                return;
            }
            var groupItem = GetGroupItem(groupIndex);
            if (groupItem.divider != null)
            {
                FluxExLogger.WarnP("[%s1][%d1][%d2] [BindGroupDivider] SKIP!! divider is already binded. UID:%d3, groupIndex:%d4", ID, scrollableView.ID, uid, groupIndex, Name);
                return;
            }

            var resProperty = new Dictionary<string, object>();
            ownBridge.GetGroupDividerProperty(groupIndex, resProperty);
            int unitSizeHeight = 26;
            if (resProperty.TryGetValue("UnitSizeHeight", out object value))
            {
                unitSizeHeight = (int)value;
            }

            var divider = new Divider("DividerV")
            {
                UnitSizeWidth = scrollableView.dividerWidthUnitOriginal,
                UnitSizeHeight = unitSizeHeight
            };

            // The color chips are read with as string, so a value of any other type becomes null.
            if (resProperty.TryGetValue("MainColorChip", out object mainColorChip))
            {
                divider.MainColorChip = mainColorChip as string;
            }

            if (resProperty.TryGetValue("SubColorChip", out object subColorChip))
            {
                divider.SubColorChip = subColorChip as string;
            }

            if (resProperty.TryGetValue("UnitPadding", out object padding))
            {
                // The Start and End padding are forced to 0 on the supplied Extents object itself,
                // so only top and bottom padding take effect.
                Extents ext = padding as Extents;
                if (ext != null)
                {
                    ext.Start = (ushort)0;
                    ext.End = (ushort)0;
                    divider.UnitPadding = ext;
                }
            }

            itemArea.Add(divider);

            // The render event reads the divider's unit sizes after its layout has been updated
            // and it has been recorded on the group item.
            divider.UpdateLayout();

            groupItem.divider = divider;

            var completeBindDivider = new RenderEvent
            {
                requestType = RenderEvent.EType.COMPLETE_BIND_GROUPDIVIDER,
                uid = uid
            };
            completeBindDivider.indexGroup = groupIndex;
            completeBindDivider.groupDivider.componentId = divider.ID;
            completeBindDivider.groupDivider.width = divider.UnitSizeWidth;
            completeBindDivider.groupDivider.height = divider.UnitSizeHeight;
            scrollableView.PutRenderEvent(completeBindDivider);
        }

        /// <summary>
        /// Issues an unique ID for NList
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        public static int GetUID()
        {
            g_uid++;
            return g_uid;
        }

        /// <summary>
        /// Handle key and mouse event
        /// For when to turn on the edit mode
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public override bool OnKey(Key key)
        {
            string keyString = key.KeyPressedName;
            if (key.State == Key.StateType.Down)
            {
                FluxExLogger.InfoP("ItemKeyEvent : %s1", keyString);
                if (keyString == "Right" || keyString == "Left")
                {
                    return ProcessDirectionKey(key);
                }
                else if (keyString == "Return" || keyString == "KP_Enter")
                {
                    DispatchItemClicked("Click", scrollableView.CurrentFocusIndex);
                }
            }
            else
            {
                ReleaseLongPress(key);
            }
            FluxExLogger.InfoP("[RTLIST] Return false %s1", keyString);
            return base.OnKey(key);
        }

        private bool ProcessDirectionKey(Key key)
        {
            string keyString = key.KeyPressedName;
            // In RTL layouts the physical keys are swapped, so from here on "Right" always means
            // index + 1 and "Left" means index - 1.
            if (scrollableView.UIDirection == UIDirection.RTL)
            {
                if (keyString == "Right")
                {
                    keyString = "Left";
                }
                else if (keyString == "Left")
                {
                    keyString = "Right";
                }
            }

            // An empty list returns false before the key is registered with RepeatKeyManager.
            if (totalItemCount <= 0)
            {
                return false;
            }

            // The long-press state is saved before HandleLongPress so that a change from false to
            // true caused by this key press can be detected further down.
            var orgLongPressed = RepeatKeyManager.Instance.LongPressed;
            HandleLongPress(key);

            // Without looping, focus stops at both ends and the curve motion is turned off. With
            // looping, only Left at focus index 0 while firstIndex is 0 is refused.
            if (scrollableView.flagLooping == false)
            {
                if (keyString == "Left" && scrollableView.CurrentFocusIndex == 0)
                {
                    UpdateLongPressCurveMotion(false);
                    return false;
                }
                if (keyString == "Right" && scrollableView.CurrentFocusIndex >= (totalItemCount - 1))
                {
                    UpdateLongPressCurveMotion(false);
                    return false;
                }
            }
            else
            {
                if (keyString == "Left" && (scrollableView.firstIndex == 0 && scrollableView.CurrentFocusIndex == 0))
                {
                    UpdateLongPressCurveMotion(false);
                    return false;
                }
            }

            if (scrollableView.UseLongPressCurve && orgLongPressed == false && RepeatKeyManager.Instance.LongPressed)
            {
                UpdateLongPressCurveMotion(true);
            }

            int newFocusIndex = scrollableView.CurrentFocusIndex + (keyString == "Right" ? 1 : -1);
            // Wraps the index into range. Example with totalItemCount 5: Left from 0 gives (-1 +
            // 5) % 5 = 4, and Right from 4 gives 5 % 5 = 0.
            newFocusIndex = (newFocusIndex + totalItemCount) % totalItemCount;

            // In edit mode a target outside editModeRangeStart..editModeRangeEnd is consumed
            // without moving (true). Inside the range, the bridge receives MOVE with the target's
            // group index, the current item index and the target item index, and the method
            // returns false without changing focus itself.
            if (editModeEnabled)
            {
                if (newFocusIndex < editModeRangeStart || newFocusIndex > editModeRangeEnd)
                {
                    return true;
                }

                this.EditModeArrowController.UpdateVisiblity(newFocusIndex);

                int groupIndex, itemIndex;
                int currentGroupIndex, currentItemIndex;
                ConvertMultigroupIndex(newFocusIndex, out groupIndex, out itemIndex);
                ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out currentGroupIndex, out currentItemIndex);
                ownBridge.TC_API("MOVE", groupIndex, currentItemIndex, itemIndex);
                return false;
            }
            else
            {
                int focusGroupIndex;
                int focusItemIndex;
                GetFocusedItemIndex(out focusGroupIndex, out focusItemIndex);
                FluxExLogger.InfoP("[NList] currentFocusIndex [%d1] , groupIndex [%d2] itemIndex[%d3]", scrollableView.CurrentFocusIndex, focusGroupIndex, focusItemIndex);
                // Outside edit mode, focus moves to the wrapped index and the key is reported as
                // handled.
                UpdateFocus(newFocusIndex, false, false, false, false);
            }

            return true;
        }

        private void HandleLongPress(Key key)
        {
            RepeatKeyManager.Instance.KeyPressed(key);
        }

        /// <summary>
        /// Only an active long press is released, and its curve motion is turned off.
        /// </summary>
        private void ReleaseLongPress(Key key)
        {
            if (RepeatKeyManager.Instance.LongPressed == false)
            {
                return;
            }
            RepeatKeyManager.Instance.KeyReleased(key);
            UpdateLongPressCurveMotion(false);
        }

        /// <summary>
        /// Nothing happens when the curve feature is off or the flag already has the requested
        /// value. Otherwise the flag is stored and the scroll destination is recomputed so the
        /// change takes effect.
        /// </summary>
        private void UpdateLongPressCurveMotion(bool enable)
        {
            if (scrollableView.UseLongPressCurve == false)
            {
                return;
            }
            if (scrollableView.flagLongPressCurveEnabled == enable)
            {
                return;
            }
            scrollableView.flagLongPressCurveEnabled = enable;
            scrollableView.UpdateScrollDestinationSync(false);
        }
    }
}
