/*
 * Positions, binds and unbinds the items and group titles of a horizontally scrolling list, one
 * render pass at a time. UpdateItemPos walks the items in circular order starting at firstIndex,
 * blends each item's X and width toward its destination, and pushes changed geometry to
 * renderCore; whenever a push fails it sets needUpdate so the push is retried on a later pass. It
 * also sends BIND_COMPONENT or UNBIND_COMPONENT events as items enter or leave the bindable range.
 * For looping lists, AttachFirstItemCloneNextToLast places a copy of the first item after the last
 * one so the wrap-around shows content. UpdateGroups and LoadOrUnloadGroupTitle do the
 * positioning, fade and bind work for group titles and their clones, with needUpdate and
 * needGroupItemUpdate carrying unfinished work into the next pass.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component.Extension
{
	internal partial class ScrollableView : ComponentBase
	{
		/// <summary>
		/// Recomputes item geometry and visibility, pushes the result to renderCore and issues bind
		/// or unbind events. The pass runs only when needUpdate or needGroupItemUpdate is set.
		/// needUpdate is cleared before the item loop and set again by any failed renderCore call,
		/// so a failed push is retried on the next call rather than lost.
		/// </summary>
		private void UpdateItemPos(int focusIndex)
		{
			if(renderCore == null || renderCore.PauseRender)return;
			float shiftProgress;
			// While the scroll animation is still running, positions keep changing, so the item
			// pass has to run again.
			if( ! renderCore.scrollPosition.ratio.FlagDone())
            {
                needUpdate = true;
            }
            SetFocusFollowViewPosition();
            
            if(needUpdate== false && needGroupItemUpdate == false)return;
            
            if(RENDER.Items.Count <= 0)
            {
                FluxExLogger.DebugP("[%s1] RENDER.Items.Count is zero return false", s1: base.Name);
                return;
            }

            // The blend factor for CalculateX and CalculateWidth is read once, so every item in
            // this pass moves with the same progress.
            shiftProgress = CurveFunction.CurrentProgress(ref shiftMotionRatio);
            

		    if( needUpdate ) {
                needUpdate = false;

				int totalItemCount = 0;
				FluxExLogger.DebugP("[%s1] shiftProgress [%f1]", s1: base.Name, f1: shiftProgress);
                ScrollableGroupItem grpItem = null;

                int firstVisibleIndex = -1; //현재 rendering 하려는 ScrollableView의 첫번째 item

				// Items are visited in scroll order rather than list order: with 5 items and
				// firstIndex 3, the indices are 3, 4, 0, 1, 2, so the first visible item found is
				// the leading one on screen.
				for (int count=0; count < RENDER.Items.Count; count++) {
				    totalItemCount = (firstIndex + count) % RENDER.Items.Count;
				    var item = RENDER.Items.ElementAtOrDefault(totalItemCount);
				    if(item == null)continue;
                    // Items of one group are adjacent in this order, so the group lookup runs only
                    // when the group index changes.
                    if(grpItem == null || grpItem.GroupIndex != item.GroupIndex)
                    {
                        grpItem = GetGroupItem(item.GroupIndex);
                    }

                    // An unbound item has nothing on screen to animate, so it jumps straight to
                    // its destination instead of blending.
                    if(item.ComponentID == 0)
                    {
                        item.ItemRect.curr.X = item.ItemRect.sour.X = item.ItemRect.dest.X;
                        item.ItemRect.curr.Width = item.ItemRect.sour.Width = item.ItemRect.dest.Width;
                    }
                    else
                    {

                        CalculateX(item, shiftProgress);
                        CalculateWidth(item, shiftProgress);
                    }
                    CalculateScale(item);

                    
                    item.visibilityState = GetVisibilityState(item);

                    // firstVisibleIndex stays -1 until the first non-invisible item is met; after
                    // that only currentLastVisibleItem keeps moving, ending at the last visible
                    // item of the pass.
                    if( item.visibilityState != VisibilityState.Invisible && firstVisibleIndex == -1)
                    {
                        currentFirstVisibleItem = item;
                        firstVisibleIndex = item.LinearIndex;
                        FirstVisibleGroupIndex = item.GroupIndex;
                    }
                    if(item.visibilityState != VisibilityState.Invisible)
                    {
                        currentLastVisibleItem = item;
                    }
                    if(item.ComponentID != 0) {
                        // With the local recycler, a bound item outside the bindable range gives
                        // its component back, except the item at the focus index. Clearing
                        // ComponentID here also sends the item into the unbound handling below in
                        // the same pass.
                        if(bindBridgeCompleted && useLocalRecycler && ! IsItemInBindableRange(item) && totalItemCount != focusIndex)
                        {
                            item.ComponentID = 0;
                            item.groupDividerID = 0;
                            
                            FluxExLogger.InfoP("[%s1][%d1] Request UnbindComponent UID:%d2", (long)base.ID, item.UID, s1: base.Name);
                            var e = new MainEvent(RENDER.renderUID, MainEvent.EType.UNBIND_COMPONENT, item.UID);
                            SendEvent( e );
                        }
                        else if ( isRunningOnMainThread == false ) {
                            // A dragged item follows the drag context's X instead of its computed
                            // position.
                            posVector.X = (CurrentDragContext != null && item.IsDragging && CurrentDragContext.DraggingItem != null) ? CurrentDragContext.DraggingItemX : item.ItemRect.curr.X;
                            posVector.Y = item.ItemRect.Y;
                            posVector.Z = 0;

                            sizeVector.Width = item.ItemRect.curr.Width;
                            sizeVector.Height = item.ItemRect.Height;

                            float multipliedOpacity = 1;
                            
                            // In edit mode, items outside editModeStartIndex..editModeEndIndex are
                            // dimmed when both bounds are set (not -1) and the item is not the
                            // focused one. For example, with range 2..4 and focus 3, items 0, 1
                            // and 5 get editModeOpacity while items 2 to 4 stay at 1.
                            if((inEditMode || preEditMode) && focusIndex != totalItemCount && editModeStartIndex != -1 && editModeEndIndex != -1 && (editModeStartIndex>totalItemCount || totalItemCount>editModeEndIndex))
                            {
                                //focus와 겹치지 않으며, 선택된 범위 이외의 item에 한해서는 투명도를 조정한다.
                                multipliedOpacity = editModeOpacity;
                            }
                            // ItemRect.Opacity records the last opacity renderCore accepted, so an
                            // unchanged item costs no call.
                            if(item.ItemRect.Opacity != multipliedOpacity)
                            {
                                if(renderCore.UpdateOpacity(item.ComponentID, multipliedOpacity))
                                {
                                    item.ItemRect.Opacity = multipliedOpacity;
                                }
                                else
                                {
                                    needUpdate = true;
                                }
                            }
                            // baked holds the last position, size and scale that renderCore
                            // accepted, so only real changes are sent. baked is left untouched on
                            // failure, so the difference is still there on the retry.
                            if( item.ItemRect.baked.X != posVector.X || item.ItemRect.baked.Y != posVector.Y || item.ItemRect.baked.Width != sizeVector.Width 
                                || item.ItemRect.baked.Height != sizeVector.Height || item.ItemRect.baked.Scale != item.ItemRect.curr.Scale ) {

                                if( renderCore.UpdateComponentProperty( item.ComponentID, posVector, sizeVector, item.ItemRect.curr.Scale ) ) {
                                    item.ItemRect.baked.X = posVector.X;
                                    item.ItemRect.baked.Y = posVector.Y;
                                    item.ItemRect.baked.Width = sizeVector.Width;
                                    item.ItemRect.baked.Height = sizeVector.Height;
                                    item.ItemRect.baked.Scale = item.ItemRect.curr.Scale;
                                } else {
                                    needUpdate = true;
                                }
                            }
                        }
                    }
                    // Unbound items, including one unbound just above, sit at their destination X
                    // and may be bound here.
                    if(item.ComponentID == 0) {
                        item.ItemRect.curr.X = item.ItemRect.dest.X;

                        // Items starting at or beyond the right edge plus BufferSize are neither
                        // bound nor unbound in this pass. The check is made in container
                        // coordinates, after adding the current scroll offset.
                        if(item.ItemRect.curr.X + renderCore.scrollPosition.curr >= containerRight + BufferSize)
                        {
                            totalItemCount++;
                            continue;
                        }
                        

                        if(bindBridgeCompleted == true && IsItemInBindableRange(item))   
                        {
                            // requestBindComponent keeps a second BIND_COMPONENT from being sent
                            // while the first is still pending.
                            if(item.requestBindComponent == false)
                            {
                                int uid = item.UID;
                                FluxExLogger.InfoP("[%s1][%d1] BindComponent uid [%d2] Index:[%d3-%d4] group[%d5][%f1][%f2]", (long)base.ID, uid, item.GroupIndex, item.ItemIndex, grpItem?.GroupIndex??-1, s1: base.Name, f1: grpItem?.GroupNameComponentID??-1d, f2: grpItem == null ? -1f : (grpItem.requestBindComponent ? 1f : 0f));
                                item.requestBindComponent = true;
                                bool isLastInGroup = false;
                                // isLastInGroup is true when the item that follows in the list
                                // belongs to another group.
                                var nextItem = RENDER.Items.ElementAtOrDefault(GetNextItemLinearIndexOf(item.LinearIndex));
                                if(nextItem!=null && nextItem.GroupIndex != item.GroupIndex)
                                {
                                    isLastInGroup = true;
                                }
                                var e = new MainEvent(RENDER.renderUID, MainEvent.EType.BIND_COMPONENT, uid, item.ItemRect.curr.Scale, (int)item.ItemRect.curr.X, (int)item.ItemRect.curr.Y, isLastInGroup);
                                e.linearIndex = item.LinearIndex;
                                // The first request that has no bindable item after it is flagged
                                // as the last bind request. needCheckLastBindRequest is then
                                // cleared, so the flag is sent once until something sets it again.
                                if(needCheckLastBindRequest  && (nextItem == null || ! IsItemInBindableRange(nextItem)) )
                                {
                                    needCheckLastBindRequest = false;
                                    e.isLastBindRequest = true;
                                    FluxExLogger.InfoP("[%d1] item.UID(%d2) Index(%d3) is last visible item", (long)base.ID,item.UID,item.LinearIndex);
                                }
                                SendEvent(e);
                            }
                        }
                        else
                        {
                            // When the item is outside the bindable range or the bind bridge is
                            // not complete, a pending bind request is withdrawn with an
                            // UNBIND_COMPONENT event, but only with the local recycler.
                            if(item.requestBindComponent && useLocalRecycler)
                            {                               
                                item.requestBindComponent = false;
                                item.ComponentID = 0;
                                FluxExLogger.InfoP("[%s1] UnbindComponent [%d1] ", item.UID, s1: base.Name);
                                var e = new MainEvent(RENDER.renderUID, MainEvent.EType.UNBIND_COMPONENT, item.UID, false);
                                SendEvent(e);
                            }
                            
                        }
                    }
                }
			}
        }

        /// <summary>
        /// Keeps a copy of the first item bound just past the last one when a looping list's end is
        /// on screen. Decisions use the scroll destination, not the current scroll position, so
        /// they follow where the scroll will end.
        /// </summary>
        void AttachFirstItemCloneNextToLast()
        {
            var firstItem = RENDER.Items.ElementAtOrDefault(firstIndex);
            var lastItem = RENDER.Items.ElementAtOrDefault(lastIndex);
            float scrollCurrent = renderCore.scrollPosition.dest;

            // Without both a first and a last item there is nothing to attach, and the clone is
            // left as it is.
            if(firstItem == null || lastItem == null)
            {

            }
            else if(pageRect.Width - (columnGapPixel + firstItem.ItemRect.Width) > ContainerPixelWidth)
            {
                UnbindCloneItem();
            }
            else if(flagLooping && firstItem != null && lastItem != null && firstIndex == (lastIndex + 1)% RENDER.Items.Count && scrollCurrent+lastItem.ItemRect.Right <= containerRight)
            {
                // If the last item is fully visible, the method returns here without placing or
                // binding the clone.
                if(lastItem.visibilityState == VisibilityState.FullyVisible)
                {
                    return; //Can't bind
                }

				// The clone sits one column gap after the last item, plus the group gap when it is
				// in another group. With columnGapPixel 20, groupGapPixel 40 and a last item
				// ending at 1000, the clone starts at 1020, or at 1060 across groups.
				RENDER.CloneItem.DeepCopy( firstItem );
                int columnGap = columnGapPixel;
                if(! (lastItem.GroupIndex == RENDER.CloneItem.GroupIndex))
                {
                    columnGap += groupGapPixel;
                }
                RENDER.CloneItem.ItemRect.SetChanges(lastItem.ItemRect.Right + columnGap, null, null,null);

				// A bind request is sent only when the clone's UID differs from the first item's.
				// UnbindCloneItem sets UID to 0, so the next attach after an unbind can request a
				// new bind.
				if( RENDER.CloneItem.UID != firstItem.UID ) {
					RENDER.CloneItem.UID = firstItem.UID;

                    FluxExLogger.InfoP("[%s1][%d1][Clone] @@@@@@@@@@@@@@  !!!!!!!!! Request BindCloneComponent [!!!%d2!!!] linearIndex:%d3 ", (long)base.ID,RENDER.CloneItem.UID,RENDER.CloneItem.LinearIndex, s1: base.Name);

					var cloneEvent = new MainEvent( RENDER.renderUID, MainEvent.EType.BIND_COMPONENT, RENDER.CloneItem.UID, RENDER.CloneItem.ItemRect.curr.Scale, (int)RENDER.CloneItem.ItemRect.curr.X, (int)RENDER.CloneItem.ItemRect.curr.Y, false, false, true );
					SendEvent( cloneEvent );
				}

                // Once bound, position and width are pushed only when they differ from baked. A
                // failed call leaves baked unchanged, so the next call tries again.
                if(RENDER.CloneItem.ComponentID != 0)
                {
                    if(RENDER.CloneItem.ItemRect.baked.X != RENDER.CloneItem.ItemRect.curr.X)
                    {

                        posVector.X = RENDER.CloneItem.ItemRect.curr.X;
                        posVector.Y = RENDER.CloneItem.ItemRect.curr.Y;
                        posVector.Z = 0f;
                        if( renderCore.UpdatePosition( RENDER.CloneItem.ComponentID, posVector ) )
                        {
                            FluxExLogger.InfoP("[%s1][%d1][Clone] UpdatePosition of CloneComponent(%d2) X:(%f1)", (long)base.ID,(long)RENDER.CloneItem.ComponentID, s1: base.Name, f1: RENDER.CloneItem.ItemRect.curr.X);
                            RENDER.CloneItem.ItemRect.baked.X = RENDER.CloneItem.ItemRect.curr.X;
                        }
                    }
                    if(RENDER.CloneItem.ItemRect.baked.Width != RENDER.CloneItem.ItemRect.Width)
                    {
                        sizeVector.Width = RENDER.CloneItem.ItemRect.Width;
                        sizeVector.Height = RENDER.CloneItem.ItemRect.Height;
                        if( renderCore.UpdateSize( RENDER.CloneItem.ComponentID, sizeVector ) )
                        {
                            FluxExLogger.InfoP("[%s1][%d1][Clone] UpdateSize of CloneComponent(%d2) width:(%d3)", (long)base.ID,(long)RENDER.CloneItem.ComponentID,(int)RENDER.CloneItem.ItemRect.Width, s1: base.Name);
                            RENDER.CloneItem.ItemRect.baked.Width = RENDER.CloneItem.ItemRect.Width;
                        }
                    }
                }
            }
            else if(flagLooping && firstItem != null && lastItem != null && firstIndex > 0 && scrollCurrent+lastItem.ItemRect.Right >= containerRight)
            {

            }else
            {
                // All remaining cases release the clone.
                UnbindCloneItem();
            }
        }

        /// <summary>
        /// Releases the clone's component, if any, with an UNBIND_COMPONENT event flagged as a
        /// clone. It then resets the indices to -1 and the UID to 0 even when nothing was bound, so
        /// the clone matches no item.
        /// </summary>
        void UnbindCloneItem()
        {
            if(RENDER.CloneItem.ComponentID != 0)
            {
                FluxExLogger.InfoP("[%s1][%d1][Clone] Request UnbindCloneComponent [!!!%d2!!!] ", (long)base.ID,RENDER.CloneItem.UID, s1: base.Name);
                var unbindEvent = new MainEvent(RENDER.renderUID, MainEvent.EType.UNBIND_COMPONENT, RENDER.CloneItem.UID, false);
                unbindEvent.isCloneItem = true;
                RENDER.CloneItem.requestBindComponent = false;
                RENDER.CloneItem.ComponentID = 0;
                SendEvent( unbindEvent );
            }
            RENDER.CloneItem.GroupIndex = RENDER.CloneItem.ItemIndex = RENDER.CloneItem.LinearIndex = -1;
            RENDER.CloneItem.UID = 0;

        }

	    /// <summary>
	    /// Puts the list back at its first item and scroll position 0. A firstIndex of -1 marks
	    /// uninitialised indices, which become 0 and Count - 1 when items exist. Otherwise
	    /// MoveFirstToLast is called until firstIndex reaches 0, so that loop ends only when that
	    /// call changes firstIndex.
	    /// </summary>
	    internal void ResetItemPosX()
	    {

            bool dirty = firstIndex != 0;
            if(firstIndex == -1)
            {
                if(RENDER.Items.Count > 0)
                {
                    FluxExLogger.InfoP("[%s1][%d1] First-Last Index has been initialized. count:(%d2)", (long)base.ID, RENDER.Items.Count, s1: base.Name);
                    firstIndex = 0;
                    lastIndex = RENDER.Items.Count-1;
                    dirty = true;
                }
            }
            else
            {
                while(firstIndex != 0)
                {
                    MoveFirstToLast();
                }
            }


            // Any change resets the scroll to 0, rearranges the list and raises needUpdate,
            // focusChanged and isDirty so the next pass redraws.
            if(dirty) {
                this.renderCore.SetCurrent(0);
                RearrangeItemList(0, 0, 0, 0);
                needUpdate = true;
                focusChanged = true;
                isDirty = true;
            }
	    }
        /// <summary>
        /// Updates each group title's position, fade motion, scale, opacity and divider, then the
        /// list title. On the main thread these calculations are skipped and needGroupItemUpdate is
        /// set, which stops UpdateItemPos from returning early so the groups are handled later.
        /// Title binding under dirtyFlag runs on either thread.
        /// </summary>
        void UpdateGroups(int focusIndex, bool dirtyFlag)
        {
            needGroupItemUpdate = false;
            var shiftProgress = CurveFunction.CurrentProgress(ref shiftMotionRatio);
            foreach(var item in RENDER.GroupItems)
            {
                var groupIndex = item.Key;
                var groupItem = item.Value;
                if(groupItem == null) continue;
                if(isRunningOnMainThread == false)
                {
                    
                    CalculateGroupTitlePosition(groupItem, shiftProgress);

                    bool overlapped = false;

                    var groupItemRef = groupItem;
                    // A frozen title fades out when the first completely visible item belongs to a
                    // later group than the title's own. Any other title is set to appear.
                    var btwFirstItem = RENDER.Items.ElementAtOrDefault(FirstCompletelyVisibleIndex);
                    if(groupItemRef.isTitlePositionXFreezed && (btwFirstItem!=null && btwFirstItem.GroupIndex > groupItemRef.GroupIndex))
                    {
                        //현재 점점 사라지는 것은 isTitlePositionXFreezed가 true일 때 계산됨.
                        //동시에 움직임이 일어나고 있는데, 겹치지 않는 경우, 기존의 fadeout이 fadein으로 변경됨
                        //그걸 다시 그 자리에 fadeout으로 변경.
                        SetGroupTitleDisappearMotion(groupItemRef);
                    }
                    else
                    {
                        // A title that is still fading out when it should appear is marked
                        // overlapped, and the same flag is passed to the scale update.
                        if(groupItemRef.GroupTitleOpacityMotion.motionName == "fadeout")
                        {
                            overlapped = true;
                        }
                        SetGroupTitleAppearMotion(groupItemRef, overlapped);
                    }
                    UpdateAndCalculateGroupTitleScale(groupItemRef, overlapped);

                    
                    DetectGroupTitleCollision(groupItem);
                    CalcuateGroupTitleOpacity(groupItem);
                    CalculateDividerPosition(groupItem);
                }
                else
                {
                    needGroupItemUpdate = true;
                }
                if(dirtyFlag)
                {
                    LoadOrUnloadGroupTitle(groupItem);
                }
            }
            if(isRunningOnMainThread == false)
            {
                CalculateListTitlePosition(focusIndex);
            }
        }

        /// <summary>
        /// Binds or releases a group's title, and in looping lists its clone. The title is
        /// requested when it is frozen, or when the group's first item is bound or being bound; it
        /// is released when neither holds. A title with a pending request is not requested again.
        /// </summary>
        void LoadOrUnloadGroupTitle(ScrollableGroupItem groupItem)
        {
            if(groupItem.GroupNameComponentID == 0)
            {
                if(groupItem.requestBindComponent == false)
                {
                    if(groupItem.isTitlePositionXFreezed || IsBindItemRequestedOrCompleted(groupItem.FirstItemLinearIndex) == true)
                    {
                        RequestBindGroupTitle(groupItem);
                    }
                }
            }
            else
            {
               //while-loop에서 inside를 빠져나가게 되면, item-list의 상황과 group-title-list의 상황이 맞지 않으므로 unbind해줘야한다.
                if(groupItem.isTitlePositionXFreezed == false && (IsBindItemRequestedOrCompleted(groupItem.FirstItemLinearIndex)) == false)
                {
                    RequestUnbindGroupTitle(groupItem);
                }
                // The clone is handled only when the main title had a component on entry. In a
                // looping list it is bound when NeedLoopGroupTitles says so and released
                // otherwise, and any clone is released when looping is off.
                if(flagLooping)
                {
                    if(NeedLoopGroupTitles(groupItem))
                    {
                        if(groupItem.HasCloneTitle == false && groupItem.CloneGroupTitleItem.requestBindComponent == false)
                        {
                            FluxExLogger.InfoP("[%d1] Group(%d1}) NeedLoopGroupTitle", groupItem.GroupIndex);
                            RequestBindGroupTitle(groupItem, true);
                        }
                    }
                    else
                    {
                        if(groupItem.HasCloneTitle)
                        {
                            FluxExLogger.InfoP("[%d1] Group(%d1}) Need Unbind CloneGroupTitle (comp:%d2)", groupItem.GroupIndex, (long)groupItem.CloneGroupTitleItem.GroupNameComponentID);
                            RequestUnbindGroupTitle(groupItem, true);
                        }
                    }
                }
                else
                {
                    if(groupItem.HasCloneTitle)
                    {
                        FluxExLogger.InfoP("[%d1] Group(%d1}) flagLoop is false.  Need Unbind CloneGroupTitle (comp:%d2)", groupItem.GroupIndex, (long)groupItem.CloneGroupTitleItem.GroupNameComponentID);
                        RequestUnbindGroupTitle(groupItem, true);
                    }
                }
            }
        }

        /// <summary>
        /// Sets fade motions so group titles do not cover each other, but only in a looping list
        /// with more than one group. A title fades out while it overlaps the previous group's title
        /// and fades back in once it does not; a motion already heading the right way is not
        /// restarted.
        /// </summary>
        void DetectGroupTitleCollision(ScrollableGroupItem groupItem)
        {
            if(flagLooping == false || RENDER.GroupItems.Count == 1)return; // No collision

            if(IsGroupTitleOverlappedWithPrevGroupTitle(groupItem))
            {
                if(groupItem.GroupTitleOpacityMotion.motionName != "fadeout")
                {
                    FluxExLogger.InfoP("[%d1] PrevGroupTitle of (%d2) is too long", (long)this.ID,groupItem.GroupIndex);
                    SetGroupTitleDisappearMotion(groupItem);
                }
            }
            else
            {
                //swipe하다가 세워지면 fadeout인 상태에서 그대로 fadeout되는 경우가 생김
                //돌아와도 fadeout과 fadein이 같은 율로 되므로, Opacity가 차이가 발생할 수 있음.
                if(groupItem.GroupTitleOpacityMotion.motionName == "fadeout")
                {
                    FluxExLogger.InfoP("[%d1] GroupTitle(%d2) SetGroupTitleAppearMotion", (long)this.ID,groupItem.GroupIndex);
                    SetGroupTitleAppearMotion(groupItem);
                }
            }

            // For a frozen title with a clone, both spans are placed on one axis using the scroll
            // destination and tested for overlap, with bounds included. A title at 100..300 and a
            // clone at 250..450 overlap, so the clone fades out.
            if(groupItem.HasCloneTitle && groupItem.isTitlePositionXFreezed)
            {
                float groupTitleStart = groupItem.TitleRect.curr.X + renderCore.scrollPosition.dest; //current의 경우 실제 title의 좌표가 아님.
                float groupTitleEnd = groupTitleStart + groupItem.TitleRect.Width;
                float cloneTitleStart = groupItem.TitleRect.X + renderCore.scrollPosition.dest;
                float cloneTitleEnd = cloneTitleStart + groupItem.TitleRect.Width;
                if(cloneTitleStart <= groupTitleEnd && groupTitleStart <= cloneTitleEnd)
                {//겹치는 부분이 있음.
                    if (groupItem.CloneGroupTitleItem.GroupTitleOpacityMotion.motionName != "fadeout")
                    {
                        //fadeout the overlapped title
                        SetGroupTitleDisappearMotion(groupItem.CloneGroupTitleItem);
                    }
                }
                else
                {
                    // Without overlap, the clone fades in only when it lies on the trailing side:
                    // after the title's end for left-to-right, or at or before its start for
                    // right-to-left. Otherwise its motion is left as it is.
                    if (UIDirection == UIDirection.LeftToRight ? groupTitleEnd<=cloneTitleStart : cloneTitleStart <= groupTitleStart )
                    {
                        if (groupItem.CloneGroupTitleItem.GroupTitleOpacityMotion.motionName != "fadein")
                        {
                            SetGroupTitleAppearMotion(groupItem.CloneGroupTitleItem, false);
                        }
                    }
                }
            }
            else
            {
                // When the title is not frozen, an existing clone is faded in.
                if(groupItem.HasCloneTitle)
                {
                    if (groupItem.CloneGroupTitleItem.GroupTitleOpacityMotion.motionName != "fadein")
                    {
                        SetGroupTitleAppearMotion(groupItem.CloneGroupTitleItem, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the item at linearIndex has a component or a pending bind request. An
        /// index with no item, such as -1 or one past the end, gives false.
        /// </summary>
        bool IsBindItemRequestedOrCompleted(int linearIndex)
        {
            var item = RENDER.Items.ElementAtOrDefault(linearIndex);
            return item != null && (item.ComponentID != 0 || item.requestBindComponent);

        }


        /// <summary>
        /// Sends one BIND_GROUPNAME event for a group's title, or for its clone when
        /// isRequestOfClone is true, in which case flagBool is set on the event. The matching
        /// requestBindComponent flag is set before sending, so later calls do not request the same
        /// title twice while it is pending.
        /// </summary>
        void RequestBindGroupTitle(ScrollableGroupItem groupItem, bool isRequestOfClone = false )
        {
            if(isRequestOfClone)
            {
                if(groupItem.HasCloneTitle == false && groupItem.CloneGroupTitleItem.requestBindComponent == false)
                {
                    FluxLogger.InfoP("CHECK BindGroupTitle groupIndex:%d1 clone:true", groupItem.GroupIndex);
                    groupItem.CloneGroupTitleItem.requestBindComponent = true;
                    var mainEvent = new MainEvent(RENDER.renderUID, MainEvent.EType.BIND_GROUPNAME, 0);
                    mainEvent.groupIndex = groupItem.GroupIndex;
                    mainEvent.flagBool = true;
                    SendEvent(mainEvent);
                }
            }
            else
            {
                if(groupItem.GroupNameComponentID == 0 && groupItem.requestBindComponent == false)
                {
                    FluxLogger.InfoP("CHECK BindGroupTitle groupIndex:%d1 clone:false", groupItem.GroupIndex);
                    groupItem.requestBindComponent = true;
                    var mainEvent = new MainEvent(RENDER.renderUID, MainEvent.EType.BIND_GROUPNAME, 0);
                    mainEvent.groupIndex = groupItem.GroupIndex;
                    SendEvent(mainEvent);
                }
            }
        }
	}
}
