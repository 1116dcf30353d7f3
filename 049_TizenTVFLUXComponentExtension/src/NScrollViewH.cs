using System;
using System.ComponentModel;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <pattern>
    /// <designation>Normal</designation>
    /// <group type="L_NScrollViewH"> <description>Simple Horizontal Scroll View</description> </group>
    /// <item type="I_Rec_W100_H173"></item>
    /// <item type="I_DividerW_W1_H1000_NScrollview"></item>
    /// <item type="I_EditLeftBtn"></item>
    /// <item type="I_FocusNScrollViewH_W173_H173_Emp_Nor_Thr_Nor"></item>
    /// <item type="I_FocusNScrollViewH_W173_H173_Emp_Nor_Thr_Sol"></item>
    /// <item type="I_EditRightBtn"></item>
    /// <group type="L_NScrollViewHBG"> <description>Normal ScrollView bg</description> </group>
    /// <item type="I_Div_W980_H4_C36_50"></item>
    /// <item type="I_Div_W4_H510_C36_50"></item>
    /// <item type="I_Div_W190_H4_C36_50"></item>
    /// <item type="I_Div_W4_H130_C36_50"></item>
    ///</pattern>
    /// <pattern>
    /// <designation>Normal</designation>
    /// <group type="L_NScrollViewV"> <description>Simple Vertical Scroll View</description> </group>
    /// <item type="I_Rec_W100_H96_Trans"></item>
    /// <item type="I_DividerW_H1_W6000_NScrollview"></item>
    /// <item type="I_EditLeftBtn"></item>
    /// <item type="I_EditRightBtn"></item>
    /// <item type="I_FocusNScrollViewV_W100_H96_Emp_Nor_Thr_Nor"></item>
    /// <item type="I_FocusNScrollViewV_W100_H96_Emp_Nor_Thr_Sol"></item>
    /// <group type="L_NScrollViewVBG"> <description>Normal ScrollView bg</description> </group>
    /// <item type="I_Div_W4_H510_C36_50"></item>
    /// <item type="I_Div_W190_H4_C36_50"></item>
    /// <item type="I_Div_W4_H130_C36_50"></item>
    /// <item type="I_Div_W980_H4_C36_50"></item>
    /// </pattern>
    /// <pattern>
    /// <designation>Event</designation>
    /// <group type="L_NScrollViewH"> <description>Event Horizontal Scroll View</description> </group>
    /// <item type="I_EditLeftBtn"></item>
    /// <item type="I_EditRight2Btn"></item>
    /// <item type="I_EditRightBtn"></item>
    /// <item type="I_EventFoc_W1616_H760"></item>
    /// <item type="I_EventIng_W1616_H760"></item>
    /// <item type="I_EventNor_W1616_H760"></item>
    /// <item type="I_EventSol_W1616_H760"></item>
    ///</pattern>
    /// <pattern>
    /// <designation>Event</designation>
    /// <group type="L_NScrollViewV"> <description>Event Vertical Scroll View</description> </group>
    /// <item type="I_EditLeftBtn"></item>
    /// <item type="I_EditRight3Btn"></item>
    /// <item type="I_EditRightBtn"></item>
    /// <item type="I_EventVFoc_W900_H580"></item>
    /// <item type="I_EventVIng_W900_H506"></item>
    /// <item type="I_EventVNor_W900_H580"></item>
    /// <item type="I_EventVSol_W900_H580"></item>
    /// </pattern>
    ///
    /// <preset type="P_NScrollViewH_01" pattern="C_NScrollViewH_01">
    /// <group type="L_NScrollViewH" />
    /// </preset>
    /// <preset type="P_NScrollViewV_01" pattern="C_NScrollViewV_01">
    /// <group type="L_NScrollViewV" />
    /// </preset>
    /// <preset type="P_NScrollViewH_02" pattern="C_NScrollViewH_02">
    /// <group type="L_NScrollViewH" />
    /// </preset>
    /// <preset type="P_NScrollViewV_02" pattern="C_NScrollViewV_02">
    /// <group type="L_NScrollViewV" />
    /// </preset>
    public class NScrollViewH : ScrollableBase
    {
        /// <summary>
        ///Enables automatic focus change
        /// </summary>
        public bool AutoFocusEnabled { get; set; } = false;
        /// <summary>
        /// Guards against subscribing to the focus manager twice or unsubscribing when not
        /// subscribed.
        /// </summary>
        bool isFocusChangedSubscribed = false;  // It should be checked it's subscribed or not, if subscribes when FocusGained. And unsubscribe when FocusLost
        /// <summary>
        /// True only while a touch scroll finishes, so focus changes caused by the fling use the
        /// Auto policy.
        /// </summary>
        bool shouldIgnoreFocusPolicy = false;
        /// <summary>
        /// Set when focus is expected to arrive later, so a transient null focus does not kill this
        /// view's focus.
        /// </summary>
        bool isWaitingFocus = false;
        /// <summary>
        /// Creates a new instance of an Normal NScrollViewH
        /// </summary>
        /// <param name="preset">Preset name</param>
        public NScrollViewH(string preset = "C_NScrollViewH_01") : base(preset)
        {
            // The view itself never takes focus or tap focus; its items do.
            Focusable = false;
            FocusableInTapEnabled = false;

            // This subscription lives for the object's lifetime and is removed only on explicit
            // dispose.
            InputDeviceManager.Instance.FocusChangedEvent += OnInputDeviceFocusChangedEvent;
        }

        /// <summary>
        ///  Updates the layout which processes size and layout negotiation.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
        }

        /// <summary>
        /// Enables or disables morphing of the focused item even when the focus is lost.
        /// </summary>
        public bool KeepItemMorphing
        {
            get => scrollableView.KeepMorphing;
            set => scrollableView.KeepMorphing = value;
        }

        /// <summary>
        /// Shows or remove mouse arrow.
        /// </summary>
        public bool EnableMouseArrow
        {
            get => listPresetBase.MouseArrowEnabled;
            set
            {
                // Enabling is ignored; only disabling has an effect, and it also turns off hover
                // input and leave handling.
                if (value)
                {
                    // Don't allow to set mouse arrow to true for design
                }
                else
                {
                    listPresetBase.MouseArrowEnabled = value;
                    InputEnabler["Hover"] = false;
                    LeaveRequired = false;
                }
            }
        }

        /// <summary>
        /// Sets a vertical offset value of mouse arrow
        /// </summary>
        public int MouseArrowVerticalOffset
        {
            get => mouseArrowVerticalOffset;
            set => mouseArrowVerticalOffset = value;
        }

        /// <summary>
        /// Sets a horizontal offset value of mouse arrow
        /// </summary>
        public int MouseArrowHorizontalOffset
        {
            get => mouseArrowHorizontalOffset;
            set
            {
                // Negative offsets are ignored and the previous value kept.
                if (value < 0)
                {
                    return;
                }
                mouseArrowHorizontalOffset = value;
            }
        }

        // To prevent already disposed of
        protected override void Dispose(DisposeTypes type)
        {
            // A second dispose returns early so handlers are not removed twice and the base is not
            // disposed again.
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                // Release your own managed resources here.
                FocusManager.Instance.FocusChanged -= OnInstanceFocusChanged;
                InputDeviceManager.Instance.FocusChangedEvent -= OnInputDeviceFocusChangedEvent;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Plays the morphing animation of the current focused item.
        /// The animation of item will be played according to the given argument.
        /// </summary>
        /// <param name="unitSizeWidth">width of unit size</param>
        /// <param name="morphType">"None" is default. Since an event or a schedule is applied is applied due to the input value, this parameter is unnecessary for normal control.</param>
        public void PlayFocusedItemMorphing(int unitSizeWidth, string morphType = "None")
        {
            // Posts a size update for the focused item with morphing on; a height of -1 is passed
            // with the width and nothing is posted when the item is missing.
            FluxLogger.InfoP("[%d1][%s1] focusIndex:[%d2],[%d3] unitSizeWidth:[%d4]",
                    ID, Name, scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, unitSizeWidth);

            var listItem = GetItem(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);
            if (listItem == null)
            {
                FluxExLogger.ErrorP("[%d1][%s1] Exception !! Get focused item failed !! ", ID, Name);
                return;
            }

            RenderEvent renderEvent = new RenderEvent()
            {

                requestType = RenderEvent.EType.UPDATE,
                uid = listItem.UID,
                indexGroup = scrollableView.FocusedGroupIndex,
                indexItem = scrollableView.FocusedItemIndex,
            };
            renderEvent.update.width = unitSizeWidth;
            renderEvent.update.height = -1;
            renderEvent.update.morphType = morphType;
            renderEvent.update.morphingOn = true;

            scrollableView.PostRenderEvent(renderEvent);
            // Rendering is kept running long enough for the morph animation to play.
            UpdateRendering(1000);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UnMorphFocusedItem()
        {
            FluxLogger.InfoP("[%d1][%s1] focusIndex:[%d2],[%d3]",
                ID, Name, scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);

            var listItem = GetItem(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);
            if (listItem == null)
            {
                FluxExLogger.ErrorP("[%d1][%s1] Exception !! Get focused item failed !! ", ID, Name);
                return;
            }

            RenderEvent renderEvent = new RenderEvent()
            {
                requestType = RenderEvent.EType.UPDATE,
                uid = listItem.UID,
                indexGroup = scrollableView.FocusedGroupIndex,
                indexItem = scrollableView.FocusedItemIndex,
            };
            // A Revert morph undoes the focused item's morph; keeping morphing is turned off
            // afterwards so focus loss does not re-apply it.
            renderEvent.update.morphType = "Revert";
            renderEvent.update.morphingOn = true;

            scrollableView.PostRenderEvent(renderEvent);
            scrollableView.KeepMorphing = false;
            UpdateRendering(1000);
        }

        /// <summary>
        /// Called when key event is received.
        /// </summary>
        /// <param name="key">the key event</param>
        /// <returns>true if this would like to use the event, false otherwise</returns>
        public override bool OnKey(Key key)
        {
            // With auto focus on, Left and Right are left unhandled so they pass to the
            // surrounding focus handling.
            if (AutoFocusEnabled && (key.KeyPressedName == "Left" || key.KeyPressedName == "Right"))
            {
                return false;
            }
            return base.OnKey(key);
        }

        internal override Radian PangestureDirection => PanGestureDetector.DirectionHorizontal;

        internal override ScrollableLayout CreateScrollableLayout()
        {
            return new ScrollViewLayoutH();
        }

        internal override string GetNextKeyName()
        {
            return "Right";
        }

        internal override void OnPanGestureDetected(Object source, PanGestureDetector.DetectedEventArgs e)
        {
            switch (e.PanGesture.State)
            {
                case Gesture.StateType.Started:
                    TouchScrollStarted();
                    break;
                case Gesture.StateType.Continuing:
                    scrollableView.Scroll((int)e.PanGesture.Displacement.X, false);
                    UpdateRendering(10);
                    break;
                case Gesture.StateType.Finished:
                    // The flag brackets only the finishing scroll, so any focus update it triggers
                    // ignores the per-item focus policy.
                    shouldIgnoreFocusPolicy = true;
                    TouchScrollFinished(e.PanGesture.Source, e.PanGesture.ScreenVelocity.X);
                    shouldIgnoreFocusPolicy = false;
                    break;
                default:
                    break;
            }
        }

        internal override void DestroyItem(ListItem item)
        {
            if (item == null || item.ItemView == null)
            {
                return;
            }

            // If the item being destroyed holds the current focus, focus will briefly disappear,
            // so the next null focus change is tolerated.
            if (IsFocused && ScrollableUtil.IsDescendant(item.ItemView, FocusManager.Instance.GetCurrentFocusView()))
            {
                FluxExLogger.InfoP("[%d1][%s1] The focused item %d2 will be disposed !", ID, Name, item.UID);
                isWaitingFocus = true;
            }

            base.DestroyItem(item);
        }

        internal override void UpdateFocus(int focusGroupIndex, int focusItemIndex, bool focusMovedIn = false, bool focusMovedOut = false)
        {
            FluxExLogger.InfoP("[%d5]+[%s1] UpdateFocus focusIndex:[%d1]+[%d2], moveOut:%d3, moveIn:%d4",
                focusGroupIndex, focusItemIndex, focusMovedOut ? 1 : 0, focusMovedIn ? 1 : 0, ID, Name);

            if (ownBridge is ScrollViewBridge scrollViewBridge)
            {
                if (IsValidItemIndex(focusGroupIndex, focusItemIndex))
                {
                    // The per-item scroll type chooses how the view scrolls to the newly focused
                    // item, and is cast directly to a focus policy.
                    ScrollTypes focusPolicyInPixel = scrollViewBridge.GetScrollType(focusGroupIndex, focusItemIndex);
                    RenderEvent renderEvent = new RenderEvent() { requestType = RenderEvent.EType.UPDATE_FOCUSPOLICY };
                    renderEvent.update.focusPolicy = shouldIgnoreFocusPolicy ? FocusPolicy.Auto : (FocusPolicy)focusPolicyInPixel;
                    // Only the Offset type carries an offset, converted here from units to pixels.
                    if (focusPolicyInPixel == ScrollTypes.Offset)
                    {
                        int focusOffsetInUnit = scrollViewBridge.GetUnitOffset(focusGroupIndex, focusItemIndex);
                        renderEvent.update.focusOffset = UnitToPixel(focusOffsetInUnit);
                    }
                    scrollableView.PostRenderEvent(renderEvent);
                    FluxExLogger.InfoP("[%d1]+[%s1] send UPDATE_FOCUSPOLICY event: FocusPolicy=[%d2], focusOffset=[%d3]",
                        ID, Name, (int)focusPolicyInPixel, renderEvent.update.focusOffset);
                }
            }

            // The policy event is posted before the base update so the renderer scrolls with the
            // new policy.
            base.UpdateFocus(focusGroupIndex, focusItemIndex, focusMovedIn, focusMovedOut);
        }

        public override void OnFocusLost()
        {
            // A repeated focus-lost notification is ignored so state is not reset twice.
            if (!IsFocused)
            {
                FluxLogger.InfoP("[%d1][%s1] Focus lost already, ignore this event", ID, Name);
                return;
            }

            FluxLogger.InfoP("[%d1][%s1] isFocusChangedSubscribed:%s2", ID, Name, isFocusChangedSubscribed ? "true" : "false");
            base.OnFocusLost();
            // After losing focus a later null focus change is treated as expected and does not
            // kill focus.
            isWaitingFocus = true;

            if (isFocusChangedSubscribed)
            {
                FocusManager.Instance.FocusChanged -= OnInstanceFocusChanged;
                isFocusChangedSubscribed = false;
            }
        }

        public override void OnFocusGained()
        {
            if (IsFocused)
            {
                FluxLogger.InfoP("[%d1][%s1] Focus gained already, ignore this event", ID, Name);
                return;
            }

            FluxLogger.InfoP("[%d1][%s1] isFocusChangedSubscribed:%s2", ID, Name, isFocusChangedSubscribed ? "true" : "false");
            base.OnFocusGained();
            // If focus has not yet landed on a descendant, a null focus change is expected while
            // it arrives.
            isWaitingFocus = !ScrollableUtil.IsDescendant(this, FocusManager.Instance.GetCurrentFocusView());
            // Focused must be true before subscribing, because the handler may fire and check
            // focus immediately.
            Focused = true;    // It should be set before subscribe a event

            if (!isFocusChangedSubscribed)
            {
                FocusManager.Instance.FocusChanged += OnInstanceFocusChanged;
                isFocusChangedSubscribed = true;
            }
        }

        private void OnInstanceFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            // The handler can still fire after the native object is gone, so nothing is touched
            // then.
            if (!HasBody())
            {
                FluxLogger.WarnP("[%d1] It seems scrollview's native dali object is already disposed !!", ID);
                return;
            }

            if (e.Current == null)
            {
                FluxLogger.InfoP("[%d1] Previous:[%d2] %s1, Current is null; isWaitingFocus: [%d3] ",
                    ID, e.Previous == null ? 0 : e.Previous.ID, e.Previous == null ? string.Empty : e.Previous.Name, Convert.ToInt32(isWaitingFocus));
                // Focus becoming null kills this view's focus unless focus was expected to arrive
                // later.
                if (!isWaitingFocus)
                {
                    KillFocus();
                }
                return;
            }

            var isNextViewDescendant = ScrollableUtil.IsDescendant(this, e.Current);
            FluxLogger.InfoP("[%d1][%s1] Previous:[%d2] %s2 Current:[%d3] %s3 isNextViewDescendant:%d4",
                ID, Name, e.Previous == null ? 0 : e.Previous.ID, e.Previous == null ? string.Empty : e.Previous.Name, e.Current.ID, e.Current.Name, Convert.ToInt32(isNextViewDescendant));
            // Any real focus target ends the waiting state; focus moving outside this view kills
            // its focus.
            isWaitingFocus = false;
            if (!isNextViewDescendant)
            {
                KillFocus();
            }
        }

        private void OnInputDeviceFocusChangedEvent(object sender, bool flagFocus)
        {
            // Device focus changes matter only while this view holds focus.
            if (scrollableView == null || !IsFocused)
            {
                return;
            }

            if (!flagFocus)
            {
                // Losing device focus updates the focused item as moved out; regaining it updates
                // it as moved in, and the view records the direction.
                UpdateFocus(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, false, true);
                scrollableView.focusMovedOut = true;
            }
            else
            {
                UpdateFocus(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, true, false);
                scrollableView.focusMovedIn = true;
            }
        }
    }
}
