/*
 * A horizontal banner strip whose items, in looping mode, form a ring in group 0: FirstIndex and
 * LastIndex mark the two ends of the laid-out run, and MoveFirstToLast or MoveLastToFirst move an
 * end item to the other side until the viewport and buffer are covered. The scroll target always
 * puts the focused item in the centre of the container, and neighbours are pushed aside by half
 * the focus growth. Ranges that wrap past the end are split in two, and positions are shifted by
 * the total size once they drift a full loop away. Alongside, one motion ratio animates an ad
 * text's opacity or position, and two more fade prev/next arrows when not looping; UpdateItemsPos
 * advances all three each frame.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
	/// <summary>
	/// Only group 0 is read by the looping code, so a looping banner is expected to hold a single
	/// row of items.
	/// </summary>
	internal class BannerScrollableLayout : LinearScrollableLayoutH
	{
		private const int OpacityDuration = 100;

		/// <summary>
		/// Ring ends used only while looping; both are -1 until RearrangeItems runs in looping
		/// mode.
		/// </summary>
		internal int FirstIndex;
		internal int LastIndex;
		internal bool IsLooping = false;

		/// <summary>
		/// Scratch set for the wrapped second half of a range in GetItemsInRange, reused on every
		/// call.
		/// </summary>
		private HashSet<ScrollableLayout.Item> loopItems = new HashSet<ScrollableLayout.Item>();
		/// <summary>
		/// Reused range objects and position vector, so each call does not allocate new ones.
		/// </summary>
		private ScrollableLayout.Range newRange2 = new ScrollableLayout.Range();
		private ScrollableLayout.Range newRange1 = new ScrollableLayout.Range();
		private Vector3 posVector = new Vector3();

		/// <summary>
		/// One ratio serves both ad text fades and ad text moves; motionName decides which
		/// properties UpdateADTextProperty advances, so a later Set call replaces an earlier
		/// motion.
		/// </summary>
		private SRatio ADTextMotionRatio;
		private SRatio ArrowPrevMotionRatio;
		private SRatio ArrowNextMotionRatio;

		/// <summary>
		/// Each scale keeps sour, curr and dest, and curr is interpolated between the other two.
		/// </summary>
		internal SScale AdTextOpacity;
		internal SScale AdTextPositionX;
		internal SScale AdTextPositionY;
		/// <summary>
		/// Render ids; zero means no view is attached, and the matching update is skipped.
		/// </summary>
		internal uint ADTextID;
		internal uint ArrowPrevID;
		internal uint ArrowNextID;

		public BannerScrollableLayout()
		{
			this.GroupDividerEnabled = false;
			this.FocusScaleFactor = 1.03f;
			this.ColUnitGap = 1;
			this.FirstIndex = this.LastIndex = -1;

			// Opacity starts at 1 at every stage so the ad text is visible before any fade runs.
			this.AdTextOpacity.curr = this.AdTextOpacity.sour = this.AdTextOpacity.dest = 1.0f;
		}

		/// <summary>
		/// After the base layout, looping mode resets the ring to the natural order 0..Count-1 and
		/// then rotates items until the centred focus position is covered on both sides.
		/// </summary>
		protected override void RearrangeItems(int groupIndex, int itemStart, bool flagMotion)
		{
			base.RearrangeItems(groupIndex, itemStart, flagMotion);

			if (this.IsLooping)
			{
				this.FirstIndex = 0;
				this.LastIndex = this.groupList[0].Items.Count - 1;
				this.UpdateFirstAndLastIndex();
			}
		}

		/// <summary>
		/// In looping mode the outputs are always 0 and 0; the call only keeps positions bounded.
		/// Example: total 6000, buffer 200, currentPos -6300 gives -300 &lt; -200, so the scroll
		/// moves by +6000 and every item by -6000, leaving item X plus scroll unchanged on screen.
		/// </summary>
		protected override void GetVisibleBoundary(float currentPos, out int start, out int end)
		{
			if (this.IsLooping == false)
			{
				base.GetVisibleBoundary(currentPos, out start, out end);
				return;
			}

			start = end = 0;

			int totalItemSize = this.GetTotalSize();
			// check would overflow
			if (currentPos + totalItemSize < -this.BufferSize)
			{
				this.renderCore.scrollPosition.curr += totalItemSize;
				this.renderCore.scrollPosition.sour += totalItemSize;
				this.renderCore.scrollPosition.dest += totalItemSize;

				foreach (var item in this.groupList[0].Items)
				{
					if (item == null)
						continue;

					item.ItemRect.X -= totalItemSize;
					item.ItemRect.sour.X -= totalItemSize;
					item.ItemRect.curr.X -= totalItemSize;
					item.ItemRect.dest.X -= totalItemSize;
				}
			}
		}

		/// <summary>
		/// A range with EndColumnIndex below StartColumnIndex has wrapped the ring, e.g. columns
		/// 3..1 of 5; it is read as 3..4 plus 0..1, and the two sets are joined into itemSet.
		/// </summary>
		protected override void GetItemsInRange(ScrollableLayout.Range range, ref HashSet<ScrollableLayout.Item> itemSet)
		{
			if (range.EndColumnIndex < range.StartColumnIndex)
			{
				// 1. X ~ (end)
				newRange1.StartGroupIndex = range.StartGroupIndex;
				newRange1.StartColumnIndex = range.StartColumnIndex;
				newRange1.EndGroupIndex = this.groupList.Count - 1;
				newRange1.EndColumnIndex = this.groupList.OptimizedLast().Columns.Count - 1;
				base.GetItemsInRange(newRange1, ref itemSet);

				// 2. (start) ~ Y
				newRange2.StartGroupIndex = 0;
				newRange2.StartColumnIndex = 0;
				newRange2.EndGroupIndex = range.EndGroupIndex;
				newRange2.EndColumnIndex = range.EndColumnIndex;
				base.GetItemsInRange(newRange2, ref this.loopItems);

				itemSet.OptimizedUnionWith(this.loopItems);
			}
			else
			{
				base.GetItemsInRange(range, ref itemSet);
			}
		}

		/// <summary>
		/// Returns the scroll position that puts the item's centre at the container's centre.
		/// Example: width 1920, item width 1200, dest.X 3000 gives 960 - 600 - 3000 = -2640. An
		/// invalid index leaves currentPos as it is.
		/// </summary>
		protected override float GetItemOnScreenScrollDestination(int groupIndex, int itemIndex, float currentPos)
		{
			// always focus item is on center on screen
			if (IsValidItemIndex(groupIndex, itemIndex))
			{
				ScrollableLayout.Item focusItem = this.groupList[groupIndex].Items[itemIndex];
				return this.containerPixelWidth / 2f - focusItem.ItemRect.Width / 2f - focusItem.ItemRect.dest.X;
			}

			return currentPos;
		}

		// consider looping
		protected override void GetOnScreenRange(int boundaryStart, int boundaryEnd, out int startGroupIndex, out int startColumnIndex, out int endGroupIndex, out int endColumnIndex)
		{
			if (this.IsLooping == false)
			{
				base.GetOnScreenRange(boundaryStart, boundaryEnd, out startGroupIndex, out startColumnIndex, out endGroupIndex, out endColumnIndex);
				return;
			}

			// row
			startGroupIndex = endGroupIndex = 0;

			startColumnIndex = this.FirstIndex;
			endColumnIndex = this.LastIndex;
			for (int i = 0; i < this.groupList[0].Items.Count; i++)
			{
				int sIndex = (this.FirstIndex + i) % this.groupList[0].Items.Count;
				ScrollableLayout.Item item = this.groupList[0].Items[sIndex];
				if (item.ItemRect.Right() + this.renderCore.scrollPosition.curr > -this.BufferSize)
				{
					startColumnIndex = sIndex;
					break;
				}
			}

			for (int i = 0; i < this.groupList[0].Items.Count; i++)
			{
				int eIndex = (this.LastIndex - i + this.groupList[0].Items.Count) % this.groupList[0].Items.Count;
				ScrollableLayout.Item item = this.groupList[0].Items[eIndex];
				if (item.ItemRect.X + this.renderCore.scrollPosition.curr < this.containerPixelWidth + this.BufferSize)
				{
					endColumnIndex = eIndex;
					break;
				}
			}
		}

		/// <summary>
		/// When focus leaves the strip, every item returns to its layout X. Otherwise deltaOffset
		/// is the focused item's growth (dest width times FocusScaleFactor minus sour width, or
		/// only dest minus sour when the factor is 1): 1000 wide at 1.03 gives 30, so items before
		/// focus move 15 back and items after move 15 forward.
		/// </summary>
		protected override void UpdateItemsPushDestination(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex)
		{
			if (this.focusMovedOut)
				this.UpdateItemsDestination(this.FirstIndex, this.LastIndex, 0.0f);
			else
			{
				ScrollableLayout.Item currFocuedItem = this.groupList[0].Items.ElementAtOrDefault(currFocusItemIndex);
				if (currFocuedItem == null)
					return;

				int itemCount = this.groupList[0].Items.Count;
				float deltaOffset = 0.0f;

				if (this.isFocused)
					deltaOffset = this.FocusScaleFactor.Equals(1.0f) ?
						currFocuedItem.ItemRect.dest.Width - currFocuedItem.ItemRect.sour.Width :
					currFocuedItem.ItemRect.dest.Width * this.FocusScaleFactor - currFocuedItem.ItemRect.sour.Width;

				int first = this.FirstIndex;
				// At the index edges the neighbour ranges wrap around when looping, or clamp to 0
				// or Count-1 otherwise; either way a range can reach the focused item, which is
				// why its dest.X is reset to its layout X right after.
				int last = (currFocusItemIndex - 1 >= 0) ? currFocusItemIndex - 1 : this.IsLooping ? itemCount - 1 : 0;
				UpdateItemsDestination(first, last, -deltaOffset / 2);

				first = ((currFocusItemIndex + 1) < itemCount) ? currFocusItemIndex + 1 : this.IsLooping ? 0 : itemCount - 1;
				last = this.LastIndex;
				UpdateItemsDestination(first, last, deltaOffset / 2);

				currFocuedItem.ItemRect.dest.X = currFocuedItem.ItemRect.X;
			}
		}

		/// <summary>
		/// Advances the single ad text ratio and pushes either opacity (fades) or X/Y position
		/// (focus moves) to the renderer; an unknown motion name does nothing.
		/// </summary>
		private void UpdateADTextProperty()
		{
			if (ADTextID == 0)
				return;

			float progress = CurveFunction.CurrentProgress(ref this.ADTextMotionRatio);

			switch (this.ADTextMotionRatio.motionName)
			{
				case "FadeIn":
				case "FadeOut":
					this.AdTextOpacity.curr = CurveFunction.CalculateCurrentFloatFixed(this.AdTextOpacity.sour, this.AdTextOpacity.dest, progress, this.ADTextMotionRatio.curveType);
					renderCore.UpdateOpacity(ADTextID, this.AdTextOpacity.curr);
					break;

				case "FocusIn":
				case "FocusOut":
					this.AdTextPositionX.curr = CurveFunction.CalculateCurrentFloatFixed(this.AdTextPositionX.sour, this.AdTextPositionX.dest,
										progress, this.ADTextMotionRatio.curveType);

					this.AdTextPositionY.curr = CurveFunction.CalculateCurrentFloatFixed(this.AdTextPositionY.sour, this.AdTextPositionY.dest,
										progress, this.ADTextMotionRatio.curveType);
					
					this.posVector.X = this.AdTextPositionX.curr;
					this.posVector.Y = this.AdTextPositionY.curr;
					this.posVector.Z = 0.0f;

					renderCore.UpdatePosition(ADTextID, this.posVector);
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Runs only when both arrow ids are set and the strip is not looping. ShowArrow
		/// interpolates opacity 0 to 1; any other name interpolates 1 to 0. A null name leaves that
		/// arrow alone.
		/// </summary>
		private void UpdateArrowOpacity()
		{
			if (ArrowPrevID == 0 || ArrowNextID == 0 || this.IsLooping == true)
				return;

			if (this.ArrowPrevMotionRatio.motionName != null)
			{
				float progress = CurveFunction.CurrentProgress(ref this.ArrowPrevMotionRatio);

				float opacity = this.ArrowPrevMotionRatio.motionName == "ShowArrow" ?
									CurveFunction.CalculateCurrentFloatFixed(0.0f, 1.0f, progress, this.ArrowPrevMotionRatio.curveType) :
									CurveFunction.CalculateCurrentFloatFixed(1.0f, 0.0f, progress, this.ArrowPrevMotionRatio.curveType);

				renderCore.UpdateOpacity(ArrowPrevID, opacity);
			}

			if (this.ArrowNextMotionRatio.motionName != null)
			{
				float progress = CurveFunction.CurrentProgress(ref this.ArrowNextMotionRatio);

				float opacity = this.ArrowNextMotionRatio.motionName == "ShowArrow" ?
									CurveFunction.CalculateCurrentFloatFixed(0.0f, 1.0f, progress, this.ArrowNextMotionRatio.curveType) :
									CurveFunction.CalculateCurrentFloatFixed(1.0f, 0.0f, progress, this.ArrowNextMotionRatio.curveType);

				renderCore.UpdateOpacity(ArrowNextID, opacity);
			}
		}

		/// <summary>
		/// ChangeFocus passes the index focus moved from. An arrow starts ShowArrow when that index
		/// is its end (0 for prev, Count-1 for next) and HideArrow when FocusedItemIndex is that
		/// end, so the hide is set after the show and wins if both match.
		/// </summary>
		private void SetArrowMotion(int curFocusItemIndex)
		{
			if (IsLooping == true)
				return;

			if (this.groupList.Count == 0)
			{
				FluxExLogger.WarnP("groupList.Count = [%d1]", this.groupList.Count);
				return;
			}

			if (this.FocusedItemIndex != curFocusItemIndex)
			{
				if (curFocusItemIndex == 0)
				{
					this.ArrowPrevMotionRatio.motionName = "ShowArrow";
					this.ArrowPrevMotionRatio.SetDuration(100, CurveType.Basic);
				}
				else if (curFocusItemIndex == this.groupList[0].Items.Count - 1)
				{
					this.ArrowNextMotionRatio.motionName = "ShowArrow";
					this.ArrowNextMotionRatio.SetDuration(100, CurveType.Basic);
				}

				if (this.FocusedItemIndex == 0)
				{
					this.ArrowPrevMotionRatio.motionName = "HideArrow";
					this.ArrowPrevMotionRatio.SetDuration(100, CurveType.Basic);
				}
				else if (this.FocusedItemIndex == this.groupList[0].Items.Count - 1)
				{
					this.ArrowNextMotionRatio.motionName = "HideArrow";
					this.ArrowNextMotionRatio.SetDuration(100, CurveType.Basic);
				}
			}
		}

		/// <summary>
		/// Takes the index focus moved from: if it differs from FocusedItemIndex the text fades to
		/// 0. Moving out sends X to (width - container)/2 and Y to 0, e.g. (1800 - 1920)/2 = -60.
		/// Moving in while focused uses the scaled size: (1800 * 1.03 - 1920)/2 = -33, Y = 600 *
		/// 0.03 / 2 = 9. A move set later replaces the fade on the shared ratio.
		/// </summary>
		private void SetADTextMotion(int curFocusItemIndex, bool moveIn, bool moveOut)
		{
			if (this.FocusedItemIndex != curFocusItemIndex)
			{
				// fade out working
				this.AdTextOpacity.sour = this.AdTextOpacity.curr;
				this.AdTextOpacity.dest = 0.0f;
				this.ADTextMotionRatio.motionName = "FadeOut";
				this.ADTextMotionRatio.SetDuration(OpacityDuration, CurveType.Basic);
			}

			ScrollableLayout.Item focusItem = this.GetItem(this.FocusedGroupIndex, this.FocusedItemIndex);
			if (moveOut && (focusItem != null))
			{
				this.AdTextPositionX.sour = this.AdTextPositionX.curr;
				this.AdTextPositionX.dest = (focusItem.ItemRect.Width - this.containerPixelWidth) / 2f;

				this.AdTextPositionY.sour = this.AdTextPositionY.curr;
				this.AdTextPositionY.dest = 0;

				this.ADTextMotionRatio.motionName = "FocusOut";
				this.ADTextMotionRatio.SetDuration(300, CurveType.FocusOut);
			}

			if (this.isFocused)
			{
				if (moveIn && (focusItem != null))
				{
					this.AdTextPositionX.sour = this.AdTextPositionX.curr;
					this.AdTextPositionX.dest = (focusItem.ItemRect.Width * this.FocusScaleFactor - this.containerPixelWidth) / 2;

					this.AdTextPositionY.sour = this.AdTextPositionY.curr;
					this.AdTextPositionY.dest = focusItem.ItemRect.Height * (this.FocusScaleFactor - 1.0f) / 2;

					this.ADTextMotionRatio.motionName = "FocusIn";
					this.ADTextMotionRatio.SetDuration(500, CurveType.FocusIn);
				}
			}
		}

		protected override void ChangeFocus(int prevFocusGroupIndex, int prevFocusItemIndex, int currFocusGroupIndex, int currFocusItemIndex)
		{
			base.ChangeFocus(prevFocusGroupIndex, prevFocusItemIndex, currFocusGroupIndex, currFocusItemIndex);

			// The ring is rotated again around the new focused item before the text and arrow
			// motions start.
			if (this.IsLooping == true)
				this.UpdateFirstAndLastIndex();

			this.SetADTextMotion(prevFocusItemIndex, focusMovedIn, focusMovedOut);
			this.SetArrowMotion(prevFocusItemIndex);
		}

		/// <summary>
		/// Per-frame step: after the base moves the items, only motions not yet done are advanced.
		/// </summary>
		protected override void UpdateItemsPos()
		{
			base.UpdateItemsPos();

			if (!this.ADTextMotionRatio.FlagDone())
				this.UpdateADTextProperty();
			if (!this.ArrowPrevMotionRatio.FlagDone() || !this.ArrowNextMotionRatio.FlagDone())
				this.UpdateArrowOpacity();
		}

		/// <summary>
		/// Once landing ends, the ad text fades from its current opacity back to 1.
		/// </summary>
		protected override void LandingFinished()
		{
			// fade in working
			this.AdTextOpacity.sour = this.AdTextOpacity.curr;
			this.AdTextOpacity.dest = 1;
			this.ADTextMotionRatio.motionName = "FadeIn";
			this.ADTextMotionRatio.SetDuration(OpacityDuration, CurveType.Basic);
		}

		/// <summary>
		/// Scroll target that centres the focused item, or defaultOffset when the focused index is
		/// invalid.
		/// </summary>
		internal float GetOffsetOfItem(float defaultOffset)
		{
			float offset = GetItemOnScreenScrollDestination(FocusedGroupIndex, FocusedItemIndex, defaultOffset);
			return offset;
		}

		/// <summary>
		/// Sets dest.X of items start..end to layout X plus offset, or minus it when UIDirection is
		/// Right. When start &gt; end the range wraps, e.g. 3..1 of 5 covers 3,4 and then 0,1. A
		/// negative index, as with the initial -1 ends, logs and returns without change.
		/// </summary>
		private void UpdateItemsDestination(int startItemIndex, int endItemIndex, float offset)
		{
			ScrollableLayout.Group group = this.groupList.ElementAtOrDefault(0);
			if (group == null || startItemIndex < 0 || endItemIndex < 0)
			{
				FluxExLogger.WarnP("Group is null!");
				return;
			}

			if (startItemIndex <= endItemIndex)
			{
				for (int i = startItemIndex; i <= endItemIndex; i++)
				{
					ScrollableLayout.Item item = group.Items.ElementAtOrDefault(i);
					if (item != null)
						item.ItemRect.dest.X = this.UIDirection == UIDirection.Right ? item.ItemRect.X - offset : item.ItemRect.X + offset;
				}
			}
			else // over the last index
			{
				// for first ~ last
				for (int i = startItemIndex; i <= group.Items.Count - 1; i++)
				{
					ScrollableLayout.Item item = group.Items.ElementAtOrDefault(i);
					if (item != null)
						item.ItemRect.dest.X = this.UIDirection == UIDirection.Right ? item.ItemRect.X - offset : item.ItemRect.X + offset;
				}
				// for first ~ end
				for (int i = 0; i <= endItemIndex; i++)
				{
					ScrollableLayout.Item item = group.Items.ElementAtOrDefault(i);
					if (item != null)
						item.ItemRect.dest.X = this.UIDirection == UIDirection.Right ? item.ItemRect.X - offset : item.ItemRect.X + offset;
				}
			}
		}

		/// <summary>
		/// Rotates the ring around the scroll position that centres the focused item. With
		/// UIDirection Right the first item is the rightmost: last items are brought in to its
		/// right while its left edge is within width + BufferSize, and first items go to the far
		/// left while the last item's right edge is past -BufferSize. Left direction mirrors this.
		/// </summary>
		private void UpdateFirstAndLastIndex()
		{
			if (this.FirstIndex == this.LastIndex) // only one item working
			{
				FluxExLogger.WarnP("Only one item, FirstIndex = [%d1]", this.FirstIndex);
				return;
			}

			float focusedOffset = GetItemOnScreenScrollDestination(this.FocusedGroupIndex, this.FocusedItemIndex, this.renderCore.scrollPosition.curr);
			if (this.UIDirection == UIDirection.Right)
			{
				while (this.groupList[0].Items[this.FirstIndex].ItemRect.X + focusedOffset < this.containerPixelWidth + this.BufferSize)
					this.MoveLastToFirst();

				while (this.groupList[0].Items[this.LastIndex].ItemRect.Right() + focusedOffset > -this.BufferSize)
					this.MoveFirstToLast();
			}
			else
			{
				while (this.groupList[0].Items[this.FirstIndex].ItemRect.X + focusedOffset > -this.BufferSize)
					this.MoveLastToFirst();

				while (this.groupList[0].Items[this.LastIndex].ItemRect.Right() + focusedOffset < this.containerPixelWidth + this.BufferSize)
					this.MoveFirstToLast();
			}
		}

		/// <summary>
		/// The first item becomes the new last and FirstIndex advances modulo Count: with 5 items,
		/// First 2 / Last 1 becomes First 3 / Last 2. It is placed one ColGap past the old last
		/// item. If that old last item is the focused, scaled one and push-back is on, the animated
		/// positions also gain half the growth, but the layout X does not.
		/// </summary>
		private void MoveFirstToLast()
		{
			ScrollableLayout.Item lastItem = this.groupList[0].Items.ElementAtOrDefault(this.LastIndex);
			ScrollableLayout.Item firstItem = this.groupList[0].Items.ElementAtOrDefault(this.FirstIndex);
			if (firstItem == null || lastItem == null)
				return;

			// change index
			this.LastIndex = this.FirstIndex;
			this.FirstIndex = (this.FirstIndex + 1) % this.groupList[0].Items.Count;

			// change position
			float deltaOffset = 0.0f;
			if (this.PushBackEnabled && lastItem.ItemIndex == this.FocusedItemIndex && this.isFocused)
				deltaOffset = firstItem.ItemRect.Width * (FocusScaleFactor - 1.0f) / 2;

			firstItem.ItemRect.X = this.UIDirection == UIDirection.Left ? lastItem.ItemRect.X + lastItem.ItemRect.Width + this.ColGap : lastItem.ItemRect.X - this.ColGap - firstItem.ItemRect.Width;
			firstItem.ItemRect.sour.X = firstItem.ItemRect.curr.X = firstItem.ItemRect.dest.X = this.UIDirection == UIDirection.Left ? lastItem.ItemRect.dest.X + lastItem.ItemRect.Width + this.ColGap + deltaOffset : lastItem.ItemRect.dest.X - firstItem.ItemRect.Width - this.ColGap - deltaOffset;
			// The column's stored position follows the item's layout X, truncated to int.
			this.GetColumn(this.groupList[0], firstItem.ItemIndex).Position = (int)firstItem.ItemRect.X;
		}

		/// <summary>
		/// The last item becomes the new first and LastIndex steps back modulo Count: with 5 items,
		/// First 0 / Last 4 becomes First 4 / Last 3. It is placed one ColGap before the old first
		/// item, with the same half-growth push when that neighbour is the focused item.
		/// </summary>
		private void MoveLastToFirst()
		{
			ScrollableLayout.Item firstItem = this.groupList[0].Items.ElementAtOrDefault(this.FirstIndex);
			ScrollableLayout.Item lastItem = this.groupList[0].Items.ElementAtOrDefault(this.LastIndex);
			if (lastItem == null || firstItem == null)
				return;

			// change index
			this.FirstIndex = this.LastIndex;
			this.LastIndex = (this.LastIndex - 1 + this.groupList[0].Items.Count) % this.groupList[0].Items.Count;

			// change position
			float deltaOffset = 0.0f;
			if (this.PushBackEnabled && firstItem.ItemIndex == FocusedItemIndex && this.isFocused)
				deltaOffset = lastItem.ItemRect.Width * (FocusScaleFactor - 1.0f) / 2;

			lastItem.ItemRect.X = this.UIDirection == UIDirection.Left ? firstItem.ItemRect.X - this.ColGap - lastItem.ItemRect.Width : firstItem.ItemRect.X + firstItem.ItemRect.Width + this.ColGap;
			lastItem.ItemRect.sour.X = lastItem.ItemRect.curr.X = lastItem.ItemRect.dest.X = this.UIDirection == UIDirection.Left ? firstItem.ItemRect.dest.X - lastItem.ItemRect.Width - this.ColGap - deltaOffset : firstItem.ItemRect.dest.X + firstItem.ItemRect.Width + this.ColGap + deltaOffset;
			this.GetColumn(this.groupList[0], lastItem.ItemIndex).Position = (int)lastItem.ItemRect.X;
		}
	}
}
