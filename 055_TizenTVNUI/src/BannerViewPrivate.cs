/*
 * The private half of the banner view: it fetches item views from the bridge and places them,
 * scrolls the item group when focus moves, lays items out around the focused one, applies bridge
 * data changes, and plays the "breathing" remind animation on the focused item. A focus move goes
 * through SetFocus, which shifts itemGroupRect.X and animates itemGroup toward it. SetFocus then
 * calls ChangeFocus, which scales items, notifies the bridge and handlers, and stores
 * focusedItemIndex. ResetItemsPosX recomputes each item's rect.X around a focus index. These
 * methods share itemList, itemGroupRect, focusedItemIndex and toFocusItemIndex. Rect X values are
 * kept in left-to-right terms and mirrored to -width - x when the UI direction is Rtl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The banner view.
    /// </summary>
    /// \if WEARABLE_PROFILE
    /// <since_tizen> 6 </since_tizen>
    /// <feature> http://tizen.org/feature/profile.wearable </feature>
    /// \endif
    /// \if TV_PROFILE
    /// <since_tizen> 8 </since_tizen>
    /// <feature> http://tizen.org/feature/profile.tv </feature>
    /// \endif
    public partial class BannerView : Control
    {
        /// <summary>
        /// Asks the bridge for the item's view only while itemView is null, then adds it to
        /// itemGroup. Later calls only reapply position and size from item.rect.
        /// </summary>
        private void LoadItem(BannerItem item)
        {
            TNLog.D($"[{this.Name}] item.index: {item.index}");
            if (item.itemView == null)
            {
                item.itemView = this.bridge.GetItemView(item.index);

                Control ctrl = item.itemView as Control;
                if (ctrl != null)
                {
                    // Ties the item's voice index to this banner, with the X-axis index equal to
                    // the item index; ReindexItems keeps that index in step after inserts and
                    // deletes.
                    ctrl.VoiceIndex.TargetControl = this;
                    ctrl.VoiceIndex.IndexOfXAxis = item.index;
                }
                else
                {
                    TNLog.I(string.Format($"[Name : " + this.Name + "] Item view is not Control class"));
                }

                this.itemGroup.Add(item.itemView);

                if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
                {
                    item.itemView.ParentOrigin = ParentOrigin.TopRight;
                }
                else
                {
                    item.itemView.ParentOrigin = ParentOrigin.TopLeft;
                }

                // A centre pivot makes the scale animations grow and shrink the item about its
                // middle. With PositionUsesPivotPoint off, Position places the view's corner
                // relative to the parent origin.
                item.itemView.PivotPoint = PivotPoint.Center;
                item.itemView.PositionUsesPivotPoint = false;
            }

            if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
            {
                // The origin is the top right corner, so x is mirrored. For example, rect.X 100
                // and width 300 give -400, which leaves the item's right edge 100 from the group's
                // right edge.
                item.itemView.Position = new Position(-item.rect.Width - item.rect.X, item.rect.Y, 0.0f);
            }
            else
            {
                item.itemView.Position = new Position(item.rect.X, item.rect.Y, 0.0f);
            }

            item.itemView.Size = new Size(item.rect.Width, item.rect.Height, 0.0f);
        }

        /// <summary>
        /// Removes the view from the group and hands it back to the bridge with its index. Nulling
        /// itemView makes a later LoadItem request a fresh view.
        /// </summary>
        void UnloadItem(BannerItem item)
        {
            TNLog.D($"[{this.Name}] item.index: {item.index}");
            if (item.itemView == null)
            {
                return;
            }

            if (this.itemGroup != null)
            {
                this.itemGroup.Remove(item.itemView);
            }

            this.bridge.UnloadItem(item.index, item.itemView);
            item.itemView = null;
        }

        /// <summary>
        /// Without Attributes nothing happens, not even the index update. The visual changes run
        /// only while the banner holds focus, but the FocusChange event is raised either way.
        /// </summary>
        void ChangeFocus(int itemIndex)
        {
            Attributes tmpAttrs = this.attrs as Attributes;
            if (tmpAttrs == null)
            {
                return;
            }

            if (this.IsFocused)
            {
                // Skipped when the same item is focused again, so that item is not shrunk and then
                // regrown.
                if (IsValidItemIndex(this.focusedItemIndex) && this.focusedItemIndex != itemIndex)
                {
                    BannerItem oldItem = this.itemList[this.focusedItemIndex];
                    if (oldItem.itemView != null)
                    {
                        oldItem.ScaleItem(new Vector3(1.0f, 1.0f, 1.0f), tmpAttrs.FocusOutScaleAnimationAttrs);
                        this.bridge.FocusChange(this.focusedItemIndex, oldItem.itemView, false);
                    }
                }

                if (IsValidItemIndex(itemIndex))
                {
                    BannerItem item = this.itemList[itemIndex];
                    if (item.itemView != null)
                    {
                        AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
                        item.ScaleItem(new Vector3(tmpAttrs.FocusInScaleFactor, tmpAttrs.FocusInScaleFactor, 1.0f), tmpAttrs.FocusInScaleAnimationAttrs);
                        // Each focus change restarts the single-shot remind countdown, so the
                        // breathing starts only after focus rests on one item.
                        ResetRemindTimer();
                        this.bridge.FocusChange(itemIndex, item.itemView, true);
                        // Raised so the enlarged item draws over the neighbours it may overlap.
                        item.itemView.RaiseToTop();
                    }
                }
            }

            TNLog.D($"[{this.Name}] Notify focus changed. from:{this.focusedItemIndex} to: {itemIndex}");
            BannerEventArgs param = new BannerEventArgs() { EventType = BannerEventType.FocusChange };
            param.param[0] = this.focusedItemIndex;
            param.param[1] = itemIndex;

            this.bannerEventHandlers?.Invoke(this, param);

            // Stored after the event, so param[0] carries the previous index and param[1] the new
            // one.
            this.focusedItemIndex = itemIndex;
        }

        /// <summary>
        /// With a direction, the group slides by one item; without one, the layout is rebuilt
        /// around the new index with no animation. flagResetTimer lets a caller move focus without
        /// restarting the auto-scroll countdown.
        /// </summary>
        private void SetFocus(int itemIndex, Direction? direction = null, bool flagResetTimer = true)
        {
            TNLog.D($"[{this.Name}] Set focus from {this.focusedItemIndex} to {itemIndex}, direction: {direction} flagResetTimer: {flagResetTimer}");
            Attributes tmpAttrs = this.attrs as Attributes;
            if (tmpAttrs == null)
            {
                // Without attributes the index is only remembered, and Load or OnFocusGained
                // applies it later.
                this.focusedItemIndex = itemIndex;
                return;
            }

            if (IsValidItemIndex(itemIndex) == false)
            {
                return;
            }

            // Restarting the scroll timer makes auto-scroll wait a full interval after each manual
            // move.
            if (this.flagAutoScroll == true && flagResetTimer == true)
            {
                TNLog.D($"Start/Reset scrollTimer.. ");
                if (this.scrollTimer != null)
                {
                    this.scrollTimer.Start();
                }
            }

            // Records the destination, which MoveFocus steps from and which OnFocusMoveAniFinished
            // lays out around.
            this.toFocusItemIndex = itemIndex;

            if (direction != null)
            {
                if (direction == Direction.Right)
                {
                    // In loop mode, the item after the target can still sit left of the focused
                    // one. For example, with 4 items focused on 3, item 1 was placed left. The
                    // items are then re-laid out around the current focus with a Right hint and
                    // the group left in place, so item 1 moves to the right of item 0 before the
                    // scroll.
                    if (flagLoop && itemList[(itemIndex + 1) % itemList.Count].rect.X < itemList[this.focusedItemIndex].rect.X)
                    {
                        this.ResetItemsPosX(this.focusedItemIndex, direction, false); // Force
                    }

                    // The group's target moves left by the target item's width plus spacing. The
                    // value accumulates, so a second move before the first ends continues from the
                    // earlier target.
                    this.itemGroupRect.X -= (itemList[itemIndex].rect.Width + spacing);
                }
                else
                {
                    if (flagLoop && itemList[(itemIndex - 1 + itemList.Count) % itemList.Count].rect.X > itemList[this.focusedItemIndex].rect.X)
                    {
                        this.ResetItemsPosX(this.focusedItemIndex, direction, false); // Force
                    }

                    this.itemGroupRect.X += (itemList[itemIndex].rect.Width + spacing);
                }

                TNLog.D($"** itemGroupDest itemGroupRect.X: {itemGroupRect.X} itemGroup.PositionX: {itemGroup.PositionX}");

                bool bPlaying = false;
                // An interrupted scroll is cancelled, and the new one uses a short 105 ms linear
                // catch-up instead of the normal 500 ms Basic curve.
                if (this.itemGroupScrollAni.State == AnimationPlayer.States.Playing)
                {
                    bPlaying = true;
                    this.itemGroupScrollAni.Stop(AnimationPlayer.EndActions.Cancel);
                }

                this.itemGroupScrollAni.Clear();

                TNLog.D($"============================== bPlaying: {bPlaying}");
                if (bPlaying == true)
                {
                    this.itemGroupScrollAni.Duration = 105;
                    this.itemGroupScrollAni.DefaultAnimationCurve = AnimationCurve.Linear;
                }
                else
                {
                    this.itemGroupScrollAni.Duration = 500;
                    this.itemGroupScrollAni.DefaultAnimationCurve = AnimationCurve.Basic;
                }

                if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
                {
                    // In Rtl the group hangs from its top right corner, so its X is negated.
                    this.itemGroupScrollAni.AnimateTo(this.itemGroup, "PositionX", -itemGroupRect.X);
                }
                else
                {
                    this.itemGroupScrollAni.AnimateTo(this.itemGroup, "PositionX", itemGroupRect.X);
                }

                this.itemGroupScrollAni.Play();

                // Focus state and events change at once rather than when the scroll animation
                // ends.
                ChangeFocus(itemIndex);
            }
            else
            {
                // A jump without a direction first snaps any running scroll to its target, then
                // recentres the layout on the new index.
                if (this.itemGroupScrollAni.State == AnimationPlayer.States.Playing)
                {
                    StopScrollAni();
                }

                this.ResetItemsPosX(itemIndex);
                ChangeFocus(itemIndex);
            }
        }

        /// <summary>
        /// StopFinal ends the animation, and PositionX is then written from itemGroupRect so the
        /// group rests exactly on the planned target.
        /// </summary>
        void StopScrollAni()
        {
            if (this.itemGroupScrollAni == null || this.itemGroupScrollAni.State != AnimationPlayer.States.Playing)
            {
                return;
            }

            this.itemGroupScrollAni.Stop(AnimationPlayer.EndActions.StopFinal);

            if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
            {
                this.itemGroup.PositionX = -itemGroupRect.X;
            }
            else
            {
                this.itemGroup.PositionX = itemGroupRect.X;
            }
        }

        void SetPosX(Tizen.NUI.BaseComponents.View view, float x)
        {
            if (view == null)
            {
                return;
            }

            if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
            {
                // Mirrors x using the view's current width, which matches LoadItem's formula when
                // the view's size equals its rect.
                view.PositionX = -view.SizeWidth - x;
            }
            else
            {
                view.PositionX = x;
            }
        }

        /// <summary>
        /// Assigns rect.X to items relative to the focused one. With resetItemGroup, the group
        /// returns to margin[0] and the focused item is centred on the control width. For example,
        /// SizeWidth 1920 and width 600 give 660. With resetItemGroup false, the focused item keeps
        /// its x and only the others move.
        /// </summary>
        void ResetItemsPosX(int focusIndex, Direction? hintDir = null, bool resetItemGroup = true)
        {
            if (IsValidItemIndex(focusIndex) == false)
            {
                return;
            }

            if (this.attrs == null)
            {
                return;
            }

            TNLog.D($"[{this.Name}] resetItemGroup: {resetItemGroup} focusIndex: {focusIndex} itemGroup.PositionX: {itemGroup.PositionX} itemGroupRect.X: {itemGroupRect.X} flagLoop: {flagLoop}");
            BannerItem item = this.itemList[focusIndex];
            if (resetItemGroup == true)
            {
                this.itemGroupRect.X = this.margin[0];
                this.itemGroup.PositionX = itemGroupRect.X;
                item.rect.X = (this.SizeWidth - item.rect.Width) / 2.0f;

                SetPosX(item.itemView, item.rect.X);
            }

            TNLog.D($"item {focusIndex} x position : {item.rect.X}");

            int itemCount = itemList.Count;
            float xPrev = item.rect.X;
            float xNext = item.rect.X;
            BannerItem itemPrev = item;
            BannerItem itemNext = item;

            if (flagLoop == false)
            {
                // Earlier items go leftward: each one's x is the previous x minus spacing and its
                // own width.
                for (int i = focusIndex - 1; i >= 0; i--)
                {
                    itemPrev = this.itemList[i];
                    xPrev -= spacing + itemPrev.rect.Width;
                    itemPrev.rect.X = xPrev;
                    TNLog.D($"item {i} x position : {itemPrev.rect.X}");
                    SetPosX(itemPrev.itemView, itemPrev.rect.X);
                }

                for (int i = focusIndex + 1; i < itemCount; i++)
                {
                    // The next item starts after the previous one's right edge. For example, with
                    // focus at 660, width 600 and spacing 20, the next item is at 1280.
                    xNext = xNext + itemNext.rect.Width + spacing;

                    itemNext = itemList[i];
                    itemNext.rect.X = xNext;
                    TNLog.D($"item {i} x position : {itemNext.rect.X}");
                    SetPosX(itemNext.itemView, itemNext.rect.X);
                }
            }
            else
            {
                // Loop mode places (n - 1) / 2 items on each side, alternating left and right.
                // With 5 items, two go on each side of the focus.
                for (int i = 1; i <= (itemCount - 1) / 2; i++)
                {
                    int prevIndex = (focusIndex - i + itemCount) % itemCount;
                    itemPrev = this.itemList[prevIndex];
                    xPrev -= spacing + itemPrev.rect.Width;
                    itemPrev.rect.X = xPrev;
                    TNLog.D($"item {prevIndex} x position : {itemPrev.rect.X}");
                    SetPosX(itemPrev.itemView, itemPrev.rect.X);

                    xNext = xNext + itemNext.rect.Width + spacing;
                    int nextIndex = (focusIndex + i) % itemCount;
                    itemNext = this.itemList[nextIndex];
                    itemNext.rect.X = xNext;
                    TNLog.D($"item {nextIndex} x position : {itemNext.rect.X}");
                    SetPosX(itemNext.itemView, itemNext.rect.X);
                }

                // An even count leaves the one item opposite the focus, at focus + n / 2, still to
                // be placed.
                if (itemCount > 0 && itemCount % 2 == 0)
                {
                    // Put the last item to either the right side or the left side.
                    int lastItemIndex = (focusIndex + itemCount / 2) % itemCount;
                    item = this.itemList[lastItemIndex];

                    bool right = true;
                    if (hintDir != null)
                    {
                        if (hintDir == Direction.Left)
                        {
                            right = false;
                        }
                    }
                    else
                    {
                        // Without a hint, the opposite item goes left when its index is below the
                        // focus. For example, with 4 items and focus 3, item 1 goes left.
                        if (lastItemIndex < focusIndex)
                        {
                            right = false;
                        }
                    }

                    if (right)
                    {
                        // itemNext is the rightmost item placed by the loop, so the extra item
                        // extends the row from that item's right edge.
                        xNext = xNext + itemNext.rect.Width + spacing;
                        item.rect.X = xNext;
                    }
                    else
                    {
                        xPrev -= spacing + item.rect.Width;
                        item.rect.X = xPrev;
                    }

                    TNLog.D($"item {lastItemIndex} x position : {item.rect.X}");

                    SetPosX(item.itemView, item.rect.X);
                }
            }
        }

        /// <summary>
        /// In loop mode, once the slide ends, items are redistributed around the destination and
        /// the group returns to margin[0]. This keeps itemGroupRect.X from drifting further with
        /// each wrap.
        /// </summary>
        private void OnFocusMoveAniFinished(object source, EventArgs e)
        {
            TNLog.D($"------------- " + this.toFocusItemIndex.ToString() + " ------------------");
            if (this.flagLoop)
            {
                ResetItemsPosX(this.toFocusItemIndex);
            }
        }

        /// <summary>
        /// The Tizen timer repeats while the handler returns true. Without loop, the timer stops
        /// once no next item exists. In Rtl, Left is sent, which MoveFocus flips back to Right, so
        /// auto-scroll always advances to the next index.
        /// </summary>
        bool OnScrollTimerTick(object source, EventArgs e)
        {
            TNLog.D($"[{this.Name}] ------------- {this.focusedItemIndex} ------------------");
            if (IsValidItemIndex(focusedItemIndex + 1) || flagLoop == true)
            {
                if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
                {
                    MoveFocus(Direction.Left);
                }
                else
                {
                    MoveFocus(Direction.Right);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Re-anchors the group and every item view to the new direction, rebuilding positions from
        /// the stored rects and itemGroupRect.
        /// </summary>
        void OnUIDirectionChagned(object sender, ControlBase.DirectionChangedEventArgs e)
        {
            TNLog.D($"[{this.Name}] e.ParentUIDirection: {e.ParentUIDirection} e.OwnUIDirection: {e.OwnUIDirection}");
            if (attrs == null)
            {
                return;
            }

            if (e.ParentUIDirection == UIDirection.Rtl)
            {
                this.itemGroup.ParentOrigin = ParentOrigin.TopRight;
                this.itemGroup.PivotPoint = PivotPoint.TopRight;
                this.itemGroup.PositionX = -itemGroupRect.X;
                foreach (BannerItem item in this.itemList)
                {
                    item.itemView.ParentOrigin = ParentOrigin.TopRight;
                    item.itemView.Position = new Position(-item.rect.Width - item.rect.X, item.rect.Y, 0.0f);
                }
            }
            else if (e.ParentUIDirection == UIDirection.Lrt)
            {
                this.itemGroup.ParentOrigin = ParentOrigin.TopLeft;
                this.itemGroup.PivotPoint = PivotPoint.TopLeft;
                this.itemGroup.PositionX = itemGroupRect.X;
                foreach (BannerItem item in this.itemList)
                {
                    item.itemView.ParentOrigin = ParentOrigin.TopLeft;
                    item.itemView.Position = new Position(item.rect.X, item.rect.Y, 0.0f);
                }
            }
        }

        /// <summary>
        /// Appends one entry for the bridge's newest item, whose size the bridge must already
        /// report. Any running scroll is first snapped to its target, so the layout is computed
        /// from a settled group. resetPos false lets AddAll lay out once for the whole batch.
        /// </summary>
        void AddItem(bool resetPos = true)
        {
            this.StopScrollAni();

            int itemCount = this.itemList.Count;
            TNLog.D($"[{this.Name}] ...itemList.Count: {itemList.Count}");
            BannerItem item = new BannerItem() { index = itemList.Count };
            itemList.Add(item);
            item.rect.Y = 0;
            Size size = bridge.GetNormalSize(item.index);
            item.rect.Width = size.Width;
            item.rect.Height = size.Height;

            Attributes tmpAttrs = this.attrs as Attributes;
            if (tmpAttrs != null)
            {
                LoadItem(item);

                if (resetPos)
                {
                    ResetItemsPosX(this.focusedItemIndex);
                }
            }
        }

        /// <summary>
        /// Adds count items without repositioning, then does a single layout around the current
        /// focus.
        /// </summary>
        void AddAll(int count)
        {
            TNLog.D($"[{this.Name}] count: {count} focusedItemIndex: {this.focusedItemIndex}");
            for (int i = 0; i < count; i++)
            {
                AddItem(false);
            }

            ResetItemsPosX(this.focusedItemIndex);
        }

        void DeleteItem(int fromItemIndex, int deleteItemNum)
        {
            TNLog.D($"[{this.Name}] fromItemIndex: {fromItemIndex} deleteItemNum: {deleteItemNum} itemList.Count: {itemList.Count}");
            // Rejects ranges that run past the end. For example, start 2 with 3 items passes on a
            // count of 5 but fails on a count of 4.
            if (fromItemIndex < 0 || fromItemIndex + deleteItemNum > itemList.Count)
            {
                return;
            }

            this.StopScrollAni();

            int toItemIndex = fromItemIndex + deleteItemNum - 1;
            // Views are unloaded before RemoveRange because UnloadItem passes each item's old
            // index to the bridge.
            for (int i = fromItemIndex; i <= toItemIndex; i++)
            {
                BannerItem item = this.itemList[i];
                UnloadItem(item);
            }

            this.itemList.RemoveRange(fromItemIndex, deleteItemNum);
            ReindexItems(fromItemIndex);
            // Focus after the removed range shifts down. For example, focus 6 with items 2–4
            // removed becomes 3. Focus inside the range is clamped to the new last item, and an
            // empty list leaves focus at 0.
            if (this.focusedItemIndex > toItemIndex)
            {
                this.focusedItemIndex -= deleteItemNum;
            }
            else if (this.focusedItemIndex >= itemList.Count)
            {
                this.focusedItemIndex = itemList.Count - 1;
            }

            if (focusedItemIndex < 0)
            {
                focusedItemIndex = 0;
            }

            this.ResetItemsPosX(this.focusedItemIndex);
        }

        /// <summary>
        /// Focus moves up when the insert is at or before it, so the same item stays focused. The
        /// Count check keeps focus at 0 when the first item enters an empty list. Size and view are
        /// fetched only once attributes exist.
        /// </summary>
        void InsertItem(int index)
        {
            TNLog.D($"[{this.Name}] index:{index} / {itemList.Count}");
            this.StopScrollAni();

            BannerItem item = new BannerItem() { index = index };
            this.itemList.Insert(index, item);
            ReindexItems(index + 1);
            if (index <= this.focusedItemIndex && this.itemList.Count > 1)
            {
                this.focusedItemIndex++;
            }

            Attributes tmpAttrs = this.attrs as Attributes;
            if (tmpAttrs != null)
            {
                item.rect.Y = 0;
                Size size = bridge.GetNormalSize(item.index);
                item.rect.Width = size.Width;
                item.rect.Height = size.Height;

                LoadItem(item);

                this.ResetItemsPosX(this.focusedItemIndex);
            }
        }

        /// <summary>
        /// Sets each entry's index, and its voice X-axis index, to its position in the list.
        /// </summary>
        private void ReindexItems(int fromIndex)
        {
            // Entries before fromIndex keep their positions after an insert or removal, so only
            // later entries need new indices.
            for (int i = fromIndex; i < this.itemList.Count; i++)
            {
                BannerItem entry = this.itemList[i];
                entry.index = i;
                Control ctrl = entry.itemView as Control;
                if (ctrl != null)
                {
                    ctrl.VoiceIndex.IndexOfXAxis = i;
                }
            }
        }

        /// <summary>
        /// A RemindTimerInterval of 0 turns reminders off. Stopping the loop timer makes the cycle
        /// start over with the single long wait, 15000 ms by default.
        /// </summary>
        void ResetRemindTimer()
        {
            TNLog.D($"[" + this.Name + "] Reset remind timer !");
            Attributes tmpAttrs = this.attrs as Attributes;
            if (tmpAttrs == null || tmpAttrs.RemindTimerInterval == 0)
            {
                return;
            }

            if (this.loopRemindTimer != null)
            {
                this.loopRemindTimer.Stop();
            }

            if (this.remindTimer == null)
            {
                this.remindTimer = new Timer(tmpAttrs.RemindTimerInterval);
                this.remindTimer.Tick += OnReminderTimer;
            }

            this.remindTimer.Start();
        }

        /// <summary>
        /// Returning false makes this a one-shot timer; OnRemindAniFinished then hands over to the
        /// repeating loop timer.
        /// </summary>
        bool OnReminderTimer(object obj, Timer.TickEventArgs e)
        {
            TNLog.D($"[" + this.Name + "] Remind timer time out !");
            if (this.IsFocused == true && IsValidItemIndex(this.focusedItemIndex))
            {
                PlayRemindAni(this.itemList.ElementAt<BannerItem>(this.focusedItemIndex));
            }

            return false;
        }

        /// <summary>
        /// Returning true repeats the breathing every LoopRemindTimerInterval while focus stays,
        /// 5000 ms by default.
        /// </summary>
        bool OnLoopReminderTimer(object obj, Timer.TickEventArgs e)
        {
            if (this.IsFocused == true && IsValidItemIndex(this.focusedItemIndex))
            {
                PlayRemindAni(this.itemList.ElementAt<BannerItem>(this.focusedItemIndex));
            }

            return true;
        }

        /// <summary>
        /// The loop timer is created lazily, and started only if the banner still holds focus when
        /// a breath cycle ends.
        /// </summary>
        void OnRemindAniFinished(object source, EventArgs e)
        {
            this.remindAni.Clear();
            if (this.IsFocused == true)
            {
                if (this.loopRemindTimer == null)
                {
                    Attributes tmpAttrs = this.attrs as Attributes;
                    if (tmpAttrs != null)
                    {
                        this.loopRemindTimer = new Timer(tmpAttrs.LoopRemindTimerInterval);
                        this.loopRemindTimer.Tick += OnLoopReminderTimer;
                    }
                }

                if (this.loopRemindTimer != null)
                {
                    this.loopRemindTimer.Start();
                }
            }
        }

        /// <summary>
        /// Plays two breaths, each a shrink to 95% of the focused scale and back. With the defaults
        /// 500/668/83 and factor 1.1, the item shrinks to 1.045 over 0–500 ms, regrows over
        /// 500–1168, pauses 83 ms, shrinks over 1251–1751 and regrows over 1751–2419.
        /// </summary>
        void PlayRemindAni(BannerItem item)
        {
            if (item == null || item.itemView == null)
            {
                TNLog.W($"[" + this.Name + "] Item or item view is null");
                return;
            }

            if (this.remindAni == null)
            {
                this.remindAni = new AnimationPlayer(AnimatorType.NUIAnimator);
                this.remindAni.Finished += OnRemindAniFinished;
            }

            this.remindAni.Clear();
            Attributes tmpAttrs = this.attrs as Attributes;
            if (tmpAttrs != null)
            {
                Vector3 scale1 = new Vector3(tmpAttrs.FocusInScaleFactor, tmpAttrs.FocusInScaleFactor, 1.0f);
                Vector3 scale2 = new Vector3(tmpAttrs.FocusInScaleFactor * 0.95f, tmpAttrs.FocusInScaleFactor * 0.95f, 1.0f);

                int offset = 0;
                this.remindAni.AnimateTo(item.itemView, "Scale", scale2, offset, offset + tmpAttrs.RemindBreathInDuration);
                offset += tmpAttrs.RemindBreathInDuration;

                this.remindAni.AnimateTo(item.itemView, "Scale", scale1, offset, offset + tmpAttrs.RemindBreathOutDuration);
                offset += tmpAttrs.RemindBreathOutDuration + tmpAttrs.RemindIntervalDuration;

                this.remindAni.AnimateTo(item.itemView, "Scale", scale2, offset, offset + tmpAttrs.RemindBreathInDuration);
                offset += tmpAttrs.RemindBreathInDuration;

                this.remindAni.AnimateTo(item.itemView, "Scale", scale1, offset, offset + tmpAttrs.RemindBreathOutDuration);

                this.remindAni.Play();
            }
        }

        /// <summary>
        /// Routes bridge changes to the list operations. For Insert, param[0] is the index; for
        /// Remove, param[0] is the first index and param[1] the count. AddAll takes its count from
        /// the list in e.data.
        /// </summary>
        void OnDataChange(object o, BannerBridge.DataChangeEventArgs e)
        {
            switch (e.ChangeType)
            {
                case BannerBridge.DataChangeEventType.Add:
                    AddItem();
                    break;
                case BannerBridge.DataChangeEventType.AddAll:
                    if (e.data is List<object> objList)
                    {
                        AddAll(objList.Count);
                    }

                    break;
                case BannerBridge.DataChangeEventType.Insert:
                    InsertItem(e.param[0]);
                    break;
                case BannerBridge.DataChangeEventType.Remove:
                    DeleteItem(e.param[0], e.param[1]);
                    break;
                case BannerBridge.DataChangeEventType.Load:
                    // Ignore it.
                    break;
                default:
                    break;
            }
        }
    } // class BannerView
} // namespace Tizen.TV.NUI
