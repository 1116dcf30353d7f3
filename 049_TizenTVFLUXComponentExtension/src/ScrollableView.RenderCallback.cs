/*
 * Runs the per-frame horizontal layout of a scrollable list. RenderCallback takes the current
 * scroll position from renderCore, which holds the scroll position's curr and dest values and the
 * baseline, and updates, in this order, the list scale, the looping shifts, the item, scroll and
 * group destinations for the focused item, the item positions and visibility, and the edit-mode
 * move event. The baseline and the starting position are containerRight for UIDirection.Right and
 * containerLeft otherwise. When looping, MakeInfiniteScroll moves every rect by one page width and
 * UpdateItemsX moves items between the two ends. ForceRenderOnceSync lets the main thread take
 * render-callback ownership, drain the queued events and run one callback, always releasing
 * ownership in finally.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.FLUX.Component.Extension
{
	// Note : negative pos -> left, positive pos -> right (x increased, pos increased)
	internal partial class ScrollableView : ComponentBase
	{
		/// <summary>
		/// Recycles items while looping. Each rect is offset by the scroll destination and compared
		/// with the container edges, and the first or last item is moved to the other end until the
		/// condition fails. firstItem and lastItem are read again after each move because the Move
		/// methods change firstIndex and lastIndex.
		/// </summary>
		internal void UpdateItemsX()
		{
			if (flagLooping == false) return;
	
			{
				bool bReDirty = false;
				// Uses dest rather than curr, so recycling follows where the scroll is heading,
				// not where the animation is now.
				float currentPos = renderCore.scrollPosition.dest;
				var firstItem = RENDER.Items.ElementAtOrDefault(firstIndex);
				var lastItem = RENDER.Items.ElementAtOrDefault(lastIndex);
	
				// need Loop: move [firstItem] to [lastItem].Next
				if (UIDirection == UIDirection.Right)
				{
					// Example: containerLeft 0, containerRight 1920, currentPos -100, and the
					// first item at X 2100 (2000 on screen, past the right edge) while the last
					// item is still right of 0. The first item moves to the end, and the check
					// repeats.
					while (lastItem != null && lastItem.ItemRect.X + currentPos > containerLeft &&
						firstItem != null && firstItem.ItemRect.X + currentPos > containerRight && !isMovingToPrevious)
					{
						MoveFirstToLast();
						firstItem = RENDER.Items.ElementAtOrDefault(firstIndex);
						lastItem = RENDER.Items.ElementAtOrDefault(lastIndex);
						bReDirty = true;
					}
	
					// firstIndex > 0 stops backward recycling once the first slot is reached.
					while (firstItem != null && firstIndex > 0 &&
						   firstItem.ItemRect.X + currentPos < containerRight &&
						   lastItem != null && lastItem.ItemRect.Right + currentPos < containerLeft && isMovingToPrevious)
					{
						MoveLastToFirst(false);
						firstItem = RENDER.Items.ElementAtOrDefault(firstIndex);
						lastItem = RENDER.Items.ElementAtOrDefault(lastIndex);
						bReDirty = true;
					}
				}
				else
				{
					// The mirror case for left layout. Forward recycling happens when the first
					// item's right edge has gone past containerLeft and the last item's right edge
					// is already inside containerRight.
					while (lastItem != null && lastItem.ItemRect.Right + currentPos < containerRight &&
						firstItem != null && firstItem.ItemRect.Right + currentPos < containerLeft && !isMovingToPrevious)
					{
						MoveFirstToLast();
						firstItem = RENDER.Items.ElementAtOrDefault(firstIndex);
						lastItem = RENDER.Items.ElementAtOrDefault(lastIndex);
						bReDirty = true;
					}
	
					while (firstItem != null && firstIndex > 0 &&
						   firstItem.ItemRect.Right + currentPos > containerLeft &&
						   lastItem != null && lastItem.ItemRect.X + currentPos > containerRight && isMovingToPrevious)
					{
						MoveLastToFirst(false);
						firstItem = RENDER.Items.ElementAtOrDefault(firstIndex);
						lastItem = RENDER.Items.ElementAtOrDefault(lastIndex);
						bReDirty = true;
					}
				}
			}
		}
	
		/// <summary>
		/// Places the current scroll position on the same edge that ApplyDirection uses as the
		/// baseline. It does nothing before Initialize has created renderCore.
		/// </summary>
		internal void InitScrollPosition()
		{
			if (renderCore == null)
			{
				return;
			}
			
			if (uiDirection == UIDirection.Right)
			{
				FluxExLogger.DebugP("[%s1] SetCurrent to containerRight [%d1]", (long)containerRight, s1: Name);
				renderCore.SetCurrent(this.containerRight);
			}
			else
			{
				FluxExLogger.DebugP("[%s1] SetCurrent to containerLeft [%d1]", (long)containerLeft, s1: Name);
				renderCore.SetCurrent(this.containerLeft);
			}
		}
	
		
		/// <summary>
		/// Throws if a forced render is already in progress. Returns false without rendering when
		/// the width is 0, when ownership is not taken within GroupTitleOpacityMotionDuration, or
		/// when the queue is empty.
		/// </summary>
		internal bool ForceRenderOnceSync()
		{
			if (isRunningOnMainThread)
			{
				throw new InvalidOperationException("'isRunningOnMainThread' was already true");
			}
			
			if (ContainerPixelWidth == 0)
			{
				FluxExLogger.WarnP("[%d][%s1] ContainerWidth is 0. No item will be shown. try call UpdateLayout first.");
				return false;
			}
			
			bool taken = false;
			TryTakeRenderCallbackOwnershipOnMainThread(ref taken, GroupTitleOpacityMotionDuration);
			if (taken == false)
			{
				FluxExLogger.ErrorP("[%d1][%s1][Render] Failed to acquire a lock", ID, s1: Name);
				return false;
			}
	
			try
			{
				// The count is captured before the loop, so events queued while processing wait
				// for the next frame.
				var expectedCallCount = queueM2R.Count;
				if (expectedCallCount == 0)
				{
					FluxExLogger.ErrorP("[%d1][%s1][Render] No requested event in the queue", ID, s1: Name);
					return false;
				}
	
				FluxExLogger.ErrorP("[%d1][%s1][Render] RenderOnce S", ID, s1: Name);
				for (int i = 0; i < expectedCallCount; ++i)
				{
					ProcessRenderEvent();
				}
				// Runs one frame at the current (not destination) scroll position after all the
				// captured events are applied.
				RenderCallback(renderCore.scrollPosition.curr);
				FluxExLogger.ErrorP("[%d1][%s1][Render] RenderOnce E", ID, s1: Name);
			}
			finally
			{
				ReleaseRenderCallbackOwnershipOnMainThread();
			}
			return true;
		}
		
		/// <summary>
		/// Sets isRunningOnMainThread only when ownership was taken. The elapsed time is converted
		/// from nanoseconds to milliseconds by dividing by 1,000,000.
		/// </summary>
		private bool TryTakeRenderCallbackOwnershipOnMainThread(ref bool taken, int timeout = 200)
		{
			ulong startTimeNs = SteadyClock.GetNanoseconds();
			renderCore.TakeRenderCallbackOwnership(ref taken, timeout);
			if (taken)
			{
				isRunningOnMainThread = true;
				long elapsedMs = (long)((SteadyClock.GetNanoseconds() - startTimeNs) / 1000000);
				FluxExLogger.ErrorP("[%d1][%s1][Render] Elapsed to take (%d2ms)", (long)ID, elapsedMs, s1: Name);
			}
			
			return taken;
		}
	
		/// <summary>
		/// Must follow a successful take. It clears the flag that ForceRenderOnceSync checks, so a
		/// later forced render is allowed again.
		/// </summary>
		private void ReleaseRenderCallbackOwnershipOnMainThread()
		{
			isRunningOnMainThread = false;
			renderCore.ReleaseRenderCallbackOwnership();
			FluxExLogger.ErrorP("[%d1][%s1][Render] Release", ID, s1: Name);
		}
	
	 
	   // UIDirection
	  internal UIDirection ListUIDirection
	  {
		get
		{
		  return uiDirection;
		}
		// Assigning the same value does nothing. A real change swaps the left and right padding
		// and calls ApplyDirection(true) to move the baseline to the other edge.
		private set
		{
		  bool bChanged = !(uiDirection == value);
		  uiDirection = value;
		  if (bChanged)
		  {
			int rightP = ListPadding.Right;
			ListPadding.Right = ListPadding.Left;
			ListPadding.Left = rightP;
			ApplyDirection(true);
		  }
		}
	  }

		/// <summary>
		/// Creates one DragContext bound to this view on first use and returns the same instance
		/// afterwards.
		/// </summary>
		private DragContext CurrentDragContext
		{
			get
			{
				if (currentDragContext == null)
				{
					currentDragContext = new DragContext(this);
				}

				return currentDragContext;
			}
		}

		/// <summary>
		/// Creates a horizontal render core and copies its generated name into Name, so both log
		/// under the same label. UpdatePixel runs first, then ApplyDirection sets the baseline from
		/// containerLeft or containerRight.
		/// </summary>
		private void Initialize()
		{
			renderCore = new FrameRenderCallbackRT(LayoutOrientation.Horizontal)
			{
				ContainerID = ID,
				Name = $"NList-sView-{ID}"
			};
			Name = renderCore.Name;
			
			UpdatePixel();
			ApplyDirection();
		}
	
		/// <summary>
		/// Sets the baseline edge for the current direction. It also sets isOrientationChanged,
		/// which makes UpdateScrollDestination recompute once during gesture or drag scrolling and
		/// then clear it.
		/// </summary>
		private void ApplyDirection(bool directionChanged = false)
		{
			FluxExLogger.InfoP("[%s1] ApplyDirection is called UIDirection [%s2]", s1: Name, s2: FluxExLogger.EnumToString(uiDirection));
			if (uiDirection == UIDirection.Right)
			{
				FluxExLogger.DebugP("[%s1] SetBaseline to containerRight [%d1]", (long)containerRight, s1: Name);
				renderCore.SetPositionBaseline(this.containerRight, directionChanged);
			}
			else
			{
				FluxExLogger.DebugP("[%s1] SetBaseline to containerLeft [%d1]", (long)containerLeft, s1: Name);
				renderCore.SetPositionBaseline(this.containerLeft, directionChanged);
			}
			isOrientationChanged = true;
		}
	
		private void RenderCallback(float currentPos)
		{
			int currentFocusIndex = CurrentFocusIndex;
			CurrentFocusedItem = RENDER.Items.ElementAtOrDefault(currentFocusIndex);
			// Measured before MakeInfiniteScroll, which can change dest through ShiftList.
			// prevDestPos is stored only after that shift.
			bool bDestPosChanged = !(prevDestPos == renderCore.scrollPosition.dest);
			bool localFocusChanged = this.focusChanged;
			// This snapshot does not include an isDirty set later by CalculateListScale, but
			// UpdateGroups below reads the live flag.
			bool bDirty = this.isDirty || this.focusChanged;
	
			UpdateListProperty();
	
			if (AutoLoop && bDestPosChanged)
			{
				// Example for left layout: prevDestPos -500 and dest -800 gives 300, which is not
				// negative, so the list is moving forward. Right layout inverts the result.
				isMovingToPrevious = (prevDestPos - renderCore.scrollPosition.dest) < 0;
				if (UIDirection == UIDirection.Right)
				{
					isMovingToPrevious = !isMovingToPrevious;
				}
	
				MakeInfiniteScroll(renderCore.scrollPosition.dest);
				prevDestPos = renderCore.scrollPosition.dest;
			}
	
			// prevCurScrollDirty marks that the animated position moved since the last frame. It
			// gates UpdateItemsX and ApplyScaleToScrollPosition.
			if (prevCurrPos != currentPos)
			{
				prevCurrPos = currentPos;
				prevCurScrollDirty = true;
			}
			else
			{
				prevCurScrollDirty = false;
			}
	
			if (bDirty)
			{
				// With no valid focus on either side and no pending needUpdate, only isDirty is
				// cleared and the frame ends early. focusChanged stays set for the next frame.
				if ((currentFocusIndex < 0 || preFocusIndex < 0) && needUpdate == false)
				{
					isDirty = false;
					return;
				}
	
				// An out-of-range focus index returns without clearing the flags, so the update is
				// tried again on a later frame.
				if (!(currentFocusIndex < RENDER.Items.Count))
				{
					return;
				}
	
				// Item destinations are computed first because the scroll destination reads the
				// item's dest and scaled rects. Group pushback then uses the focused item set
				// above.
				UpdateItemDestination(currentFocusIndex, FlagFocus);
				UpdateScrollDestination(renderCore.scrollPosition.curr, currentFocusIndex);
				UpdateGroupDestination(currentFocusIndex, FlagFocus);
				isDirty = false;
				focusChanged = false;
			}
	
			// Jumps the scroll to its destination for this one frame instead of animating.
			if (SkipScrollMotion)
			{
				renderCore.SetCurrent(renderCore.scrollPosition.dest);
				SkipScrollMotion = false;
			}
	
			UpdateItemPos(currentFocusIndex);
	
			if (bDestPosChanged || bDirty || editModeItemMoving)
			{
				CheckVisibilityChange();
			}
	
			UpdateGroups(currentFocusIndex, (bDestPosChanged || bDirty || isDirty));
	
			if ((prevCurScrollDirty || localFocusChanged || bDirty))
			{
				UpdateItemsX();
			}
	
			// The move event is sent once, after the shift motion finishes, and editModeItemMoving
			// is then cleared.
			if (editModeItemMoving == true && shiftMotionRatio.FlagDone() == true)
			{
				MainEvent e = new MainEvent(RENDER.renderUID, MainEvent.EType.EDIT_MODE_ITEM_MOVED, editModeGroupIndex, editModeFromIndex, editModeToIndex);
				SendEvent(e);
				editModeItemMoving = false;
			}
		}
	
		/// <summary>
		/// Chooses expand or contract from the focus and edit state, then advances the scale
		/// animation.
		/// </summary>
		private void UpdateListProperty()
		{
			if (expandListItemsMotionEnabled == true)
			{
				if (FlagFocus == true || (inEditMode == true || preEditMode == true))
				{
					ExpandListScale();
				}
				else
				{
					ContractListScale();
				}
			}
			else
			{
				// With expansion disabled, only a running "down" motion forces the expanded scale.
				if (listFocusMotion.motionName == "down")
				{
					// force-expand for editmode
					// preventing ex) CSU not being running
					ExpandListScale();
				}
			}
	
			CalculateListScale();
		}
	
		/// <summary>
		/// Marks the motion done once curr equals dest. Progress at or below 0 uses sour and at or
		/// above 1 uses dest, so the curve is only evaluated in between. The baked scale only
		/// changes, and the list is only re-laid out, when renderCore.UpdateScale accepts the new
		/// value.
		/// </summary>
		private void CalculateListScale()
		{
			if (nList.curr.Scale == nList.dest.Scale)
			{
				listFocusMotion.SetDone();
			}
			
			var currentProgress = CurveFunction.CurrentProgress(ref listFocusMotion);
			float currentScale;
			if (currentProgress <= 0f)
			{
				currentScale = nList.sour.Scale;
			} else if (currentProgress >= 1f)
			{
				currentScale = nList.dest.Scale;
			} else
			{
				currentScale =  CurveFunction.CalculateCurrentFloatFixed(nList.sour.Scale, nList.dest.Scale, currentProgress, listFocusMotion.curveType);
			}
			nList.curr.Scale = currentScale;
	
			// check point for dirty
			if (nList.baked.Scale != nList.curr.Scale)
			{
				vCalculatePos.X = nList.curr.Scale;
				vCalculatePos.Y = nList.curr.Scale;
				vCalculatePos.Z = 1;
	
				if (renderCore.UpdateScale(itemAreaID, vCalculatePos))
				{
					// The whole Item List must be re-positioned
					nList.baked.Scale = nList.curr.Scale;
					isDirty = true;
					needUpdate = true;
					listScaleChanged = true;
				}
			}
			else
			{
				// listScaleChanged is cleared only when the scale is unchanged. A rejected
				// UpdateScale leaves the flag as it was.
				listScaleChanged = false;
			}
		}
	
		/// <summary>
		/// Maps the scroll position into scaled space around the baseline. Example, left layout:
		/// baseline 0, curr -400, scale 1.1, ListPadding.Left 60 gives newPos -440 and scaledCutPos
		/// -6, so the result is -446. Right layout flips the cut to +6. bUpdate is turned on when
		/// the scale or scroll changed, and curr is returned unchanged otherwise.
		/// </summary>
		private float ApplyScaleToScrollPosition(ref bool bUpdate)
		{
			// Skip scroll CHECK
			if (expandListItemsMotionEnabled == false)
				return renderCore.scrollPosition.curr;
	
			// Skip scroll CHECK
			if (nList.curr.Scale == 1.0f)
				return renderCore.scrollPosition.curr;
	
			if (bUpdate == false)
			{
				bUpdate = listScaleChanged || prevCurScrollDirty;
				if (bUpdate == false)
					return renderCore.scrollPosition.curr;
			}
	
			float newPos = (renderCore.scrollPosition.curr - renderCore.GetPositionBaseline()) * nList.curr.Scale;
	
			float scaledCutPos = ListPadding.Left * (1 - nList.curr.Scale);
			// Restoring real pos, restored value is positive.
			if (UIDirection == UIDirection.Right)
				scaledCutPos *= -1.0f;
	
			return renderCore.GetPositionBaseline() + newPos + scaledCutPos;
		}
	
		/// <summary>
		/// Indices are -1 when there is no visible item. VISIBILITY_CHANGED is sent only while
		/// mouse arrows are shown or the scroll shadow is on. When looping, only a change of the
		/// first flag triggers it, although both flags are stored.
		/// </summary>
		private void CheckVisibilityChange()
		{
			FirstVisibleItemIndex = (currentFirstVisibleItem is null) ? -1 : currentFirstVisibleItem.LinearIndex;
			LastVisibleItemIndex = (currentLastVisibleItem is null) ? -1 : currentLastVisibleItem.LinearIndex;
			FirstCompletelyVisibleIndex = GetFirstCompletelyVisibleItemIndex();
			LastCompletelyVisibleIndex = GetLastCompletelyVisibleItemIndex();
	
			// process only MouseArrowEnable or Mouse is behind ListBar.
			if ((MouseArrowEnabled && isMouseArrowVisible) || scrollShadowEnabled == true)
			{
				bool isFirst = (FirstCompletelyVisibleIndex == 0);
				bool isLast = (LastCompletelyVisibleIndex == RENDER.Items.Count - 1);
				if (firstItemVisible != isFirst
					|| (flagLooping == false && (lastItemVisible != isLast)))
				{
					firstItemVisible = isFirst;
					lastItemVisible = isLast;
	
					SendEvent(new MainEvent(RENDER.renderUID, MainEvent.EType.VISIBILITY_CHANGED));
				}
			}
		}
	
		/// <summary>
		/// Keeps the looped scroll inside one page by moving everything by pageW, at most once per
		/// call. Example, left layout: width 1800 plus gap 120 gives pageW 1920. At position -2000,
		/// -2000 + 1920 &lt;= 0, so ShiftList(1920) runs. A position above 0 shifts by -1920.
		/// </summary>
		private void MakeInfiniteScroll(float currentPos)
		{
			if (flagLooping == false)
				return;
	
			{
				FluxExLogger.InfoP("[%d1] Scroll:%f1, PageRect:%d2, ListGap:%d3 BufferSize:%d4 base:%d5 / CHECK %f2",
				ID, (long)pageRect.Width, columnGapPixel, BufferSize, (long)renderCore.GetPositionBaseline(), f1: currentPos, f2: currentPos + pageRect.Width + columnGapPixel);
	
				float pageW = pageRect.Width + columnGapPixel;
	
				if (UIDirection == UIDirection.Right)
				{
					if (currentPos < this.containerRight)
						ShiftList(pageW);
					else if (currentPos - pageW >= renderCore.GetPositionBaseline())
						ShiftList(-pageW);
				}
				else
				{
					if (currentPos + pageW <= 0)
						ShiftList(pageW);
					else if (currentPos > 0)
						ShiftList(-pageW);
				}
			}
		}
	
		/// <summary>
		/// renderCore.ApplyDiff receives pageW, and the base, sour, curr and dest X of every item
		/// rect and of every group's title and divider rects are moved by -pageW. Running motions
		/// keep their relative offsets. Null entries are skipped.
		/// </summary>
		private void ShiftList(float pageW)
		{
			renderCore.ApplyDiff(pageW);
	
			foreach (ScrollableItem item in RENDER.Items)
			{
				if (item is null)
					continue;
	
				item.ItemRect.X -= pageW;
				item.ItemRect.sour.X -= pageW;
				item.ItemRect.curr.X -= pageW;
				item.ItemRect.dest.X -= pageW;
			}
	
			foreach (ScrollableGroupItem groupItem in RENDER.GroupItems.Values)
			{
				if (groupItem is null)
					continue;
	
				groupItem.TitleRect.X -= pageW;
				groupItem.TitleRect.sour.X -= pageW;
				groupItem.TitleRect.curr.X -= pageW;
				groupItem.TitleRect.dest.X -= pageW;
	
				groupItem.DividerRect.X -= pageW;
				groupItem.DividerRect.sour.X -= pageW;
				groupItem.DividerRect.curr.X -= pageW;
				groupItem.DividerRect.dest.X -= pageW;
			}
		}
	
		/// <summary>
		/// An invalid focus index only logs. During gesture or drag scrolling the destination is
		/// recomputed only when forced, after a direction change, or in edit mode while not
		/// dragging. isOrientationChanged is cleared at that point.
		/// </summary>
		private void UpdateScrollDestination(float currentPos, int focusIndex, bool force = false)
		{
			ScrollableItem item = RENDER.Items.ElementAtOrDefault(focusIndex);
			if (item is null)
			{
				FluxExLogger.ErrorP("[%s1] focusIndex[%d1] is not in RENER.Items count[%d2]", focusIndex, RENDER.Items.Count, s1: Name);
				return ;
			}
	
			// while Gesture Swipe Scrolling, bypass control Target index item.
			if (GestureScrollMode || isDraggingMode)
			{
				if (!((inEditMode == false || isDraggingMode == true) && isOrientationChanged == false) || force)
				{
					UpdateScrollDestinationForCurrentFocusedView(currentPos, item);
					isOrientationChanged = false;
				}
			}
			else
			{
				UpdateScrollDestinationForCurrentFocusedView(currentPos, item);
			}
		}
	
		/// <summary>
		/// Binds the title focus motion only for the focused item's group when flagFocus is true;
		/// null counts as false. With pushback, edit mode or morphing active, each group animates
		/// from its current X, and groups after the focused one get PushbackDelta added. Otherwise
		/// dest snaps back to the base X.
		/// </summary>
		private void UpdateGroupDestination(int focusIndex, bool? flagFocus)
		{
			if (CurrentFocusedItem is null)
				return;
			
			var focusedGroupIndex = CurrentFocusedItem.GroupIndex;
			foreach (var groupItemPair in RENDER.GroupItems)
			{
				var groupItem = groupItemPair.Value;
				if (flagFocus == true && groupItem.GroupIndex == focusedGroupIndex)
				{
					BindGroupTitleFocusMotion(groupItem);
				}
				else
				{
					UnbindGroupTitleFocusMotion(groupItem);
				}
	
				if (PushbackEnabled == false && inEditMode == false && onGoingMorphing == false)
				{
					groupItem.TitleRect.dest.X = groupItem.TitleRect.X;
					groupItem.DividerRect.dest.X = groupItem.DividerRect.X;
				} else
				{
					groupItem.TitleRect.sour.X = groupItem.TitleRect.curr.X;
					groupItem.DividerRect.sour.X = groupItem.DividerRect.curr.X;
					
					if (groupItem.GroupIndex > CurrentFocusedItem.GroupIndex)
					{
						groupItem.TitleRect.dest.X = groupItem.TitleRect.X + PushbackDelta;
						groupItem.DividerRect.dest.X = groupItem.DividerRect.X + PushbackDelta;
					}
					else
					{
						groupItem.TitleRect.dest.X = groupItem.TitleRect.X;
						groupItem.DividerRect.dest.X = groupItem.DividerRect.X;
					}
				}
			}
		}

		/// <summary>
		/// In fixed-focus mode the focused item is pinned to the padded edge. Example, left layout:
		/// dest.X 900 and ListPadding.Left 60 give a target of -840, which puts the item at 60.
		/// Right layout aligns the item's right edge to containerRight minus ListPadding.Right.
		/// </summary>
		private void UpdateScrollDestinationForCurrentFocusedView(float currentPos, ScrollableItem item)
		{
			if (item is null)
				return;
				
			float targetDstPos;
	
			if (fixedFocus)
			{
				if (FlagFocus == true && PushbackEnabled && InputDeviceManager.Instance.FocusEffectEnabled)
				{
					{
						if (uiDirection == UIDirection.Right)
						{
							float itemRight = (FlagFocus == true)? item.ItemRect.ScaledX + item.ItemRect.ScaledDestWidth : item.ItemRect.dest.X + item.ItemRect.Width;
							targetDstPos = containerRight - (int)itemRight - ListPadding.Right;
						} else
						{
							targetDstPos = -(item.ItemRect.ScaledX  - ListPadding.Left);
						}
					}
				}
				else
				{
					if (uiDirection == UIDirection.Right)
					{
						float itemRight = item.ItemRect.dest.X + item.ItemRect.Width;
						targetDstPos = containerRight - (int)itemRight - ListPadding.Right;
					} else
					{
						targetDstPos = (int)(-(item.ItemRect.dest.X - ListPadding.Left));
					}
				}
	
				FluxExLogger.DebugP("[%s1] XPos [%f1]=>[%d1] Fixed Focus", s1: Name, f1: currentPos, f2: targetDstPos);
	
				// Long-press scrolling uses a linear curve over LongPressScrollDuration, but not
				// while dragging or gesture scrolling. Otherwise the normal curve runs for 1000.
				bool flagLongPressCalcScroll = UseLongPressCurve && flagLongPressCurveEnabled && InputDeviceManager.Instance.FocusEffectEnabled && (isDraggingMode == false && GestureScrollMode == false);
				if (flagLongPressCalcScroll)
				{
					renderCore.UpdateDestination(currentPos, targetDstPos, LongPressScrollDuration, CurveType.Line);
				}
				else
				{
					renderCore.UpdateDestination(currentPos, targetDstPos, 1000, CurveType.Normal);
				}
	
				backgroundViewPos = targetDstPos;
			}
			else
			{
				// Outside fixed focus, the list scrolls only when the item would leave the padded
				// viewport. This runs only when expansion is disabled or the list motion is "up".
				if (expandListItemsMotionEnabled == false || (expandListItemsMotionEnabled == true && listFocusMotion.motionName == "up"))
				{
					bool newCurPos = false;
					// With focus and pushback, the scaled destination rect is used, so the check
					// sees the enlarged item.
					float itemDstPos = (FlagFocus == true && PushbackEnabled) ? item.ItemRect.ScaledDestX : item.ItemRect.dest.X;
					float itemRelDstPos = itemDstPos;
					float itemRelDstRight = itemRelDstPos + ((FlagFocus == true && PushbackEnabled) ? item.ItemRect.ScaledDestWidth : item.ItemRect.dest.Width);
	
					if (UIDirection == UIDirection.Right)
					{
						targetDstPos = itemDstPos + renderCore.scrollPosition.dest;
						if (targetDstPos <= containerLeft + ListPadding.Left)
						{
							targetDstPos = containerLeft + ListPadding.Left - itemDstPos;
							FluxExLogger.ErrorP("[%d1]item [%d2] The left side is outside the screen. need to move the scroll to Right", ID, item.LinearIndex);
							renderCore.UpdateDestination(currentPos, (int)targetDstPos, 1000, CurveType.Normal);
							backgroundViewPos = targetDstPos;
							newCurPos = true;
						}
						else
						{
							targetDstPos = (int) (containerLeft + itemRelDstRight + renderCore.scrollPosition.dest);
							if (targetDstPos > containerRight - ListPadding.Right)
							{
								targetDstPos = (int) (containerRight - ListPadding.Right - itemRelDstRight);
								FluxExLogger.DebugP("[%s1] XPos [%f1]=>[%f2] Moved Focus to LEFT~~", s1: Name, f1: currentPos, f2: targetDstPos);
								renderCore.UpdateDestination(currentPos, targetDstPos, ScrollDuration, CurveType.Normal);
								backgroundViewPos = targetDstPos;
								newCurPos = true;
							}
						}
					}
					else
					{
						// Example, left layout: containerLeft 0, containerRight 1920,
						// ListPadding.Right 60, item right edge 2000, dest 0. Since 2000 > 1860,
						// the target becomes 1860 - 2000 = -140.
						targetDstPos = (int) (containerLeft + itemRelDstRight + renderCore.scrollPosition.dest);
	
						FluxExLogger.DebugP("[%s1] dst[%d1] containerLeft[%f3] containerRight[%f4] P.Left[%d2] P.Right[%d3] DestX[%f1],Width[%f2] curPos[%d5]"
									, d1: (int)targetDstPos, d2: ListPadding.Left, d3: ListPadding.Right, d5: (int)currentPos, s1: Name,
									f1: item.ItemRect.dest.X, f2: item.ItemRect.dest.Width, f3: containerLeft, f4: containerRight);				
						
						if (targetDstPos > containerRight - ListPadding.Right)
						{
							targetDstPos = (int) (containerRight - ListPadding.Right - itemRelDstRight);
							FluxExLogger.ErrorP("[%s1] XPos [%f1]=>[%f2] Moved Focus to LEFT", s1: Name, f1: currentPos, f2: targetDstPos);
							renderCore.UpdateDestination(currentPos, targetDstPos, ScrollDuration, CurveType.Normal);
							backgroundViewPos = targetDstPos;
							newCurPos = true;
						}
						else
						{
							// Only checked when the right edge already fits: the left edge is
							// tested against containerLeft plus ListPadding.Left.
							targetDstPos = (int) (itemRelDstPos + renderCore.scrollPosition.dest);
							if (targetDstPos <= containerLeft + ListPadding.Left)
							{
								targetDstPos = (int) (containerLeft + ListPadding.Left - itemRelDstPos);
								FluxExLogger.ErrorP("[%s1] XPos [%f1]=>[%f2] Moved Focus to RIGHT", s1: Name, f1: currentPos, f2: targetDstPos);
								// 키가 떨어진 시점에 되돌아 오려는 모션이 보이는 경우가 있어 아래와 같이 처리함.
								// 새로운 위치가 스크롤가능 길이 이상 떨어져 있을경우 리니어한 이동을 하지 않도록 수정
								if (Math.Abs(targetDstPos - renderCore.scrollPosition.dest) > containerRight + FocusDuration)
								{
									renderCore.SetCurrent(targetDstPos);
								}
								else
								{
									renderCore.UpdateDestination(currentPos, targetDstPos, ScrollDuration, CurveType.Normal);
								}
								backgroundViewPos = targetDstPos;
								newCurPos = true;
							}
						}
					}
	
					// update destX
					if (flagLooping == false)
					{
						var destScrollPos = (int)currentPos;
						if (newCurPos)
						{
							destScrollPos = (int)targetDstPos;
						}
						var predictionScrollPos = GetFinalDestination(destScrollPos, (int)((item.ItemRect.ScaledDestWidth -item.ItemRect.Width)/2));
						if (predictionScrollPos != destScrollPos)
						{
							renderCore.SetCurrent(predictionScrollPos);
						}
					}
				}
			}
		}
	}
}
