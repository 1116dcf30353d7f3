/*
 * Moves keyboard focus between list items and group titles, and rebinds item components by UID,
 * reporting both to scrollableView as render events and dirty flags. UpdateFocus clamps the
 * requested index, records previous and current indexes in scrollableView, adjusts group-title
 * focus, raises a FocusChange list event, then kills focus on the previous component and sets it
 * on the current one. When the current item has no bound component yet, it only marks needFocus,
 * and UpdateComponentUID applies that mark once it binds the item. Components are taken first from
 * the local recycler, then the global Recycler, and are otherwise created through ownBridge.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class NList : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// Queues an UPDATE render event carrying the component's new size with morphing off, and
        /// raises isDirty before queueing it.
        /// </summary>
        void SendUpdateEvent(uint id, int width, int height)
        {
            FluxExLogger.DebugP("[%s1] COMP.ID:%d1, WH:%d2/%d3", Name, id, width, height);

            var req = new RenderEvent
            {
                requestType = RenderEvent.EType.UPDATE
            };

            req.update.compId = id;
            req.update.width = width;
            req.update.height = height;
            req.update.morphingOn = false;

            scrollableView.isDirty = true;
            scrollableView.PutRenderEvent(req);
        }

        /// <summary>
        /// Sends an UPDATE_GROUPNAME event only when setting or killing focus changed the title's
        /// unit size, since that is all the event reports. A missing group or a group without a
        /// title returns with no effect.
        /// </summary>
        void UpdateGroupTitleFocus(int groupIndex, bool setFocus, bool render = false)
        {
            if (!MAIN.GroupItems.TryGetValue(groupIndex, out NListGroupItem groupItem))
                return;
            var groupTitle = groupItem.groupTitle;
            if (groupTitle == null)
                return;//If there is no groupTitle component, you don't need to do any more processing.

            int prevWidth = groupTitle.UnitSizeWidth;
            int prevHeight = groupTitle.UnitSizeHeight;

            if (setFocus)
            {
                // The title takes focus only while the list itself has focus and the focus effect
                // is enabled. An already focused title is left alone.
                if (HasFocus() && InputDeviceManager.Instance.FocusEffectEnabled && !groupTitle.Focused)
                    groupTitle.SetFocus();
            }
            else if (groupTitle.Focused)
                groupTitle.KillFocus();

            int currWidth = groupTitle.UnitSizeWidth;
            int currHeight = groupTitle.UnitSizeHeight;

            // For example, a title that measures 300x60 both before and after the focus change
            // sends nothing, and UpdateRendering is skipped even when render is true.
            if (prevHeight == currHeight && prevWidth == currWidth)
                return;

            if (render)
                UpdateRendering();

            var req = new RenderEvent
            {
                requestType = RenderEvent.EType.UPDATE_GROUPNAME,
                indexGroup = groupIndex
            };

            req.update.compId = groupTitle.ID;
            req.update.width = groupTitle.UnitSizeWidth;
            req.update.height = groupTitle.UnitSizeHeight;

            // The request is captured and posted later as an idle event under this list's ID, so
            // the render event arrives after the current call returns.
            EventManager.SendIdleEvent(ID, () =>
            {
                if (this == null || scrollableView == null)
                    return;

                scrollableView.isDirty = true;
                scrollableView.PutRenderEvent(req);
            });

        }
        /// <summary>
        /// Clamps focusIndex into the focusable range and then into the item count. Focus moves
        /// unless nothing changed and the call is not forced.
        /// </summary>
        void UpdateFocus(int focusIndex, bool moveOut = false, bool moveIn = false,
            bool ignoreUpdateTitleFocus = false, bool bForceUpdate = false)
        {
            FluxExLogger.InfoP("[%s1] UpdateFocus focusIndex:%d1, ItemCount: %d2, moveOut:%d3, moveIn:%d4, TitleFocus:%d5",
                Name, focusIndex, totalItemCount, moveOut ? 1 : 0, moveIn ? 1 : 0, ignoreUpdateTitleFocus ? 1 : 0);

            // A lower bound of 2 turns a request for 0 into 2. With no lower bound, a negative
            // index such as -3 becomes 0.
            if (focusableFromIndex.HasValue && focusIndex < focusableFromIndex.GetValueOrDefault() && focusableFromIndex.HasValue)
            {
                focusIndex = focusableFromIndex.Value;
            }
            else if (focusIndex < 0)
                focusIndex = 0;

            // With no upper bound and totalItemCount 5, a request for 7 becomes 4. With
            // totalItemCount 0, the index becomes -1.
            if (focusableToIndex.HasValue && focusIndex > focusableToIndex.GetValueOrDefault() && focusableToIndex.HasValue)
            {
                focusIndex = focusableToIndex.Value;
            }
            else if (focusIndex >= totalItemCount)
                focusIndex = totalItemCount - 1;

            // Repeating the current index with neither move flag is a no-op, unless bForceUpdate
            // is set.
            if (!bForceUpdate && focusIndex == scrollableView.CurrentFocusIndex && !moveOut && !moveIn)
            {
                FluxExLogger.InfoP("Skip update focus [%d1], [%d2], [%d3], [%d4]", scrollableView.CurrentFocusIndex, focusIndex, Convert.ToInt32(moveOut), Convert.ToInt32(moveIn));
                return;
            }

            // Moving out leaves CurrentFocusIndex unchanged and copies it into PreviousFocusIndex.
            // Only the current group's title loses focus here.
            if (moveOut)
            {
                scrollableView.PreviousFocusIndex = scrollableView.CurrentFocusIndex;
                scrollableView.FocusChanged = true;
                if (!ignoreUpdateTitleFocus)
                {
                    ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out int group, out int prevItem);
                    UpdateGroupTitleFocus(group, false);
                }
            }
            else
            {
                // When the current index holds the ItemFocus.Out value, the previous index is set
                // to the new index, because there is no earlier item to point at.
                scrollableView.PreviousFocusIndex =
                    (scrollableView.CurrentFocusIndex == (int)NListItem.ItemFocus.Out) ? focusIndex : scrollableView.CurrentFocusIndex;
                scrollableView.CurrentFocusIndex = focusIndex;
                scrollableView.FocusChanged = true;
                ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out int currGroup, out int currItem);
                ConvertMultigroupIndex(scrollableView.PreviousFocusIndex, out int prevGroup, out int prevItem);
                if (!ignoreUpdateTitleFocus)
                {
                    // FlagFocus is a nullable flag, and a group title is focused only when it is
                    // explicitly true.
                    if (scrollableView.FlagFocus == true)
                        UpdateGroupTitleFocus(currGroup, true);

                    // The previous group's title is unfocused only when that group is a real group
                    // and differs from the new one.
                    if (prevGroup != (int)NListItem.ItemFocus.Out
                        &&
                        prevGroup != currGroup)
                    {
                            UpdateGroupTitleFocus(prevGroup, false);
                    }
                }

                // Listeners receive the previous and current group/item pairs produced by
                // ConvertMultigroupIndex.
                var eventParam = ListEventArgs.GetReusableInstance();
                eventParam.EventType = ListEventType.FocusChange;
                eventParam.SetParam(prevGroup, prevItem, currGroup, currItem);
                ListEvent?.Invoke(this, eventParam);
                // ElementAtOrDefault and the null-conditional calls make this a no-op for an index
                // with no item or no bound component.
                MAIN.NItems.ElementAtOrDefault(scrollableView.CurrentFocusIndex)?.comp?.RaiseToTop();
                // It is used to set focus after recycling when item is not exist.
                needToMoveInFocus = false;
            }
            bool doFocus = true; ;
            // Component focus is skipped only when FlagFocus is explicitly false and the list is
            // not moving out. A null FlagFocus still lets it run.
            if (!moveOut && scrollableView.FlagFocus != null && scrollableView.FlagFocus == false)
            {
                doFocus = false;
            }

            FluxExLogger.InfoP("[NList] Focus Index is changed current[%d1] ,  previous[%d2] , ItemCount [%d3] , focusIndex[%d4]",
                scrollableView.CurrentFocusIndex,
                scrollableView.PreviousFocusIndex, totalItemCount, focusIndex);

            if (doFocus)
            {
                // Clears any pending needFocus on the previous item along with its component
                // focus.
                if (scrollableView.PreviousFocusIndex >= (int)NListItem.ItemFocus.In)
                {
                    var prevItem = MAIN.NItems.ElementAtOrDefault(scrollableView.PreviousFocusIndex);
                    if (prevItem != null && prevItem.comp != null)
                    {
                        FluxExLogger.DebugP("[KILLFOCUS] KillFocus is called Comp ID [%d1]", prevItem.comp.ID);
                        prevItem.comp.KillFocus();
                        prevItem.needFocus = false;
                    }
                }

                if (scrollableView.FlagFocus == true && scrollableView.CurrentFocusIndex >= (int)NListItem.ItemFocus.In)
                {
                    var currItem = MAIN.NItems.ElementAtOrDefault(scrollableView.CurrentFocusIndex);
                    if (currItem != null)
                    {
                        // An item without a component, or whose bind hasn't completed, is marked
                        // needFocus. UpdateComponentUID later sets focus on that item after
                        // binding it.
                        if (currItem.comp == null || !currItem.completeBind)
                        {
                            currItem.needFocus = true;
                            FluxExLogger.ErrorP("[%d1] Make needFocus is true , Focus Index [%d2] item's completeBind [%d3]", this.ID, scrollableView.CurrentFocusIndex, Convert.ToInt32(currItem.completeBind));
                        }
                        else
                        {
                            if (currItem.comp.Focused)
                            {
                                FluxExLogger.ErrorP("[%d1] [%d2]-Component.Focused is true but trying SetFocus", this.ID, currItem.comp.ID);
                            }
                            else
                            {
                                FluxExLogger.DebugP("[SETFOCUS] SetFocus is called Comp ID [%d1]", currItem.comp.ID);
                                currItem.comp.SetFocus();
                                // Zoom geometry is refreshed only after an actual SetFocus call,
                                // not when the component was already focused.
                                UpdateGraphicZoomGeometryInfo(scrollableView.CurrentFocusIndex, false, true);
                            }
                        }
                    }
                }

            }

            // Runs on every call that gets past the skip check, including when doFocus is false.
            UpdateRendering();
        }
        /// <summary>
        /// Returns -1 when the index has no item.
        /// </summary>
        int UIDFromIndex(int index)
        {
            return MAIN.NItems.ElementAtOrDefault(index)?.uid ?? -1;
        }

        /// <summary>
        /// Rebinds the item that holds this UID. If the view type is unchanged, the existing
        /// component is reused. Otherwise the old component is recycled, another is obtained, and
        /// COMPLETE_BIND_COMPONENT is sent.
        /// </summary>
        void UpdateComponentUID(int uid)
        {
            if (ownBridge == null)
            {
                FluxExLogger.ErrorP("RECYCLER ownBridge is null return");
                return;
            }

            int linearIndex = FindIndexByUID(uid);
            if (linearIndex < 0)
            {
                FluxExLogger.ErrorP("Cannot find UID[%d1]", uid);
                return;
            }

            Component comp = MAIN.NItems.ElementAtOrDefault(linearIndex)?.comp;
            if (comp == null)
                return;

            // If the linear index can't be split into a group and item, nothing is rebound.
            if (!ConvertMultigroupIndex(linearIndex, out var groupIndex, out var itemIndex)) return;

            var existItem = MAIN.NItems.ElementAtOrDefault(linearIndex);
            if (existItem == null) return;

            var viewType = ownBridge.GetItemViewType(groupIndex, itemIndex);
            var existType = existItem.type;

            // Same type: the item view is updated in place. If OnUpdateItemView returns false, the
            // component is unbound and bound again on the same instance.
            if (viewType == existType)
            {
                if (!ownBridge.OnUpdateItemView(comp, groupIndex, itemIndex))
                {
                    ownBridge.OnUnBindComponent(viewType, comp);
                    ownBridge.OnBindItemComponent(comp, groupIndex, itemIndex);
                }

                if(existItem.completeBind == false)
                {
                    FluxExLogger.InfoP("item.completeBind is false but called UpdateComponentUID uid:%d1, index:%d2", uid, linearIndex);
                }

                existItem.completeBind = true;
                // Applies focus that UpdateFocus deferred while the bind was incomplete.
                if (scrollableView.FlagFocus == true && existItem.needFocus)
                {
                    FluxExLogger.DebugP("[SETFOCUS] SetFocus is called Comp ID [%d1]", comp.ID);
                    comp.SetFocus();
                    comp.RaiseToTop();
                    existItem.needFocus = false;
                }
                // The component ID is unchanged, so no bind event is sent. The view is only
                // flagged for update and marked dirty.
                scrollableView.NeedUpdate = true;
                FluxExLogger.DebugP("isDirty = true");
                scrollableView.isDirty = true;
                return;
            }

            // The old component is unbound under its old type and unparented before it goes to a
            // recycler.
            ownBridge.OnUnBindComponent(existType, comp);
            existItem.completeBind = false;
            comp.Unparent();

            // The global recycler is used when enabled. Otherwise, if the local recycler rejects
            // the component, ownBridge destroys it.
            if (GlobalRecyclerEnabled == true)
                Recycler.Instance.Push(existType, comp);
            else
            {
                if (localRecycler.LocalPush(existType, comp) == false)
                    ownBridge.OnDestroyItemComponent(comp);
            }
            comp = null;

            ComponentBase existComp = null;

            // NIList has local recycle function.
            if (!localRecycler.LocalPop(viewType, ref existComp))
            {
                if (!Recycler.Instance.Pop(viewType, ref existComp))
                {
                    FluxExLogger.DebugP("[%s1] CREATE NEW COMP!! After Pop FAILED %s2 Count : %d1", Recycler.Instance.Count(viewType), Name, viewType);
                    existComp = ownBridge.OnCreateItemComponent(viewType);
                }
            }

            comp = existComp as Component;

            // A null result, or one that isn't a Component, returns before existItem's type or
            // comp is changed.
            if (comp == null)
            {
                FluxExLogger.ErrorP("ItemCreat Failed!!!!");
                return;
            }

            existItem.type = viewType;
            existItem.comp = comp;
            if (ownBridge != null && !ownBridge.ListInfo.UseLocalRecycler)
            {
                // This log is used when compare to performance between local recycler and Global Recycler
                FluxExLogger.InfoP("%s1 SendEvent M2R COMPLETE_BIND_COMPONENT ################ ID:%d1 UID:%d2 linearIndex:%d3",
                    Name, comp.ID, uid, linearIndex);
            }

            // Tells the render side which component ID now backs this linear index and UID. It is
            // queued before the component is added to itemArea and bound.
            var req = new RenderEvent
            {
                requestType = RenderEvent.EType.COMPLETE_BIND_COMPONENT,
                linearIndex = linearIndex,
                uid = uid
            };
            req.connectComponent.componentId = comp.ID;
            scrollableView.PutRenderEvent(req);

            FluxExLogger.DebugP("[%s1] BIND ITEM >>>>>> Name %s2 groupIndex:%d1 , itemIndex:%d2 compID:%d3",
                groupIndex, itemIndex, comp.ID, Name, Name);
            // The component is parented under itemArea before OnBindItemComponent runs.
            itemArea.Add(comp);

            ownBridge.OnBindItemComponent(comp, groupIndex, itemIndex);


            existItem.completeBind = true;
            FluxExLogger.DebugP("editModeEnabled [%s1] index [%d1] focusIndex {%d2}", editModeEnabled ? "TRUE" : "FALSE", linearIndex, scrollableView.CurrentFocusIndex);

            // In edit mode, the arrows follow the new component when it is the focused item.
            if (editModeEnabled && linearIndex == scrollableView.CurrentFocusIndex)
            {
                editModeArrowController?.RePositionArrows(comp, linearIndex);
            }

            // A rebound item takes focus if it had focus pending or sits at the current focus
            // index. Otherwise it is moved to the bottom of its siblings' order.
            if (scrollableView.FlagFocus == true && (existItem.needFocus || linearIndex == scrollableView.CurrentFocusIndex))
            {
                FluxExLogger.DebugP("[SETFOCUS] SetFocus is called Comp ID [%d1]", existItem.comp.ID);
                existItem.comp.SetFocus();
                existItem.comp.RaiseToTop();
                existItem.needFocus = false;
            }
            else
            {
                existItem.comp.LowerToBottom();
            }

            // Shown only after binding, focus and ordering are done.
            comp.Show();
        }
        void UpdateCloneComponentUID(int uid, int groupIndex, int itemIndex, int index)
        {
        }
        /// <summary>
        /// Uses the same local, global, create order as UpdateComponentUID, and returns null when
        /// the result is not a Component.
        /// </summary>
        Component GetComponent(string type)
        {
            ComponentBase baseComp = null;
            if (!localRecycler.LocalPop(type, ref baseComp))
            {
                if (!Recycler.Instance.Pop(type, ref baseComp))
                {
                    FluxExLogger.DebugP("[RECYCLER] BIND!! After Pop FAILED %s1 Count : %d1", Recycler.Instance.Count(type), type);
                    baseComp = ownBridge.OnCreateItemComponent(type);
                }
            }

            Component comp = baseComp as Component;
            if (comp != null)
                return comp;

            FluxExLogger.DebugP("ItemCreat Failed!!!!");
            return null;
        }
    }
}
