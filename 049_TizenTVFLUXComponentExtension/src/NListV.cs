using System;
using System.ComponentModel;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <pattern>
    /// <designation>Normal</designation>
    /// <group type="L_NListV"> <description>Normal List Vertical</description> </group>
    /// <item type="I_Rec_W100_H100_Trans"></item>
    /// <item type="I_Rec_W1100_H100_Trans"></item>
    /// <item type="I_Rec_W700_H100_Trans"></item>
    /// <item type="I_ListNor990_Con"></item>
    /// <item type="I_ListNor1607_Foc"></item>
    /// <item type="I_ListNor1700_Dim"></item>
    /// <item type="I_ListNor1700_Dis"></item>
    /// <item type="I_ListNor1700_Edi"></item>
    /// <item type="I_ListNor1700_Foc"></item>
    /// <item type="I_ListNor1700_Foc_Dim"></item>
    /// <item type="I_ListNor1700_Foc_El"></item>
    /// <item type="I_ListNor1700_Foc_Edi_Dim"></item>
    /// <item type="I_ListNor1700_Foc_Edi"></item>
    /// <item type="I_ListNor985_Con"></item>
    /// <item type="I_ListNor995_Con"></item>
    /// <item type="I_ListNor1445_Foc"></item>
    /// <group type="L_NListBG"> <description>Normal ListView bg</description> </group>
    /// <item type="I_Div_W980_H4_C36_50"></item>
    /// <item type="I_Div_W190_H4_C36_50"></item>
    /// <item type="I_Div_W4_H130_C36_50"></item>
    /// <item type="I_Div_W4_H510_C36_50"></item>
    /// </pattern>
    ///
    /// <pattern>
    /// <designation>Tiny</designation>
    /// <group type="L_NListV"> <description>Tiny List Vertical</description> </group>
    /// <item type="I_Rec_W100_H100_Trans"></item>
    /// <item type="I_ListTin980_Foc"></item>
    /// <item type="I_ListTin982_Foc"></item>
    /// <item type="I_ListTin985_Dim"></item>
    /// <item type="I_ListTin985_Ena"></item>
    /// <item type="I_ListTin985_Ena_Edi"></item>
    /// <item type="I_ListTin985_Ena_Edi_Foc"></item>
    /// <item type="I_ListTin985_Ena_Foc"></item>
    /// <item type="I_ListTin985_Ena_Foc_Dim"></item>
    /// <item type="I_ListTin985_Ena_Foc_El"></item>
    /// </pattern>
    /// <preset type="P_NListV_01" pattern="C_NList_01">
    /// <group type="L_NListV" />
    /// </preset>
    /// <preset type="P_NListV_02" pattern="C_NList_02">
    /// <group type="L_NListV" />
    /// </preset>
    /// <preset type="P_NListV_03" pattern="C_NList_03">
    /// <group type="L_NListV" />
    /// </preset>
    /// <preset type="P_NListV_04" pattern="C_NList_02">
    /// <group type="L_NListV" />
    /// </preset>
    public class NListV : ScrollableBase
    {
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool AutoEditModeExitEnabled { get; set; } = true;

        /// <summary>
        /// Constructor of Normal ListViewV
        /// </summary>
        /// <param name="preset">Preset name</param>
        public NListV(string preset = "P_NListV_01") : base(preset)
        {
            WheelScrollEnabled = true;
        }

        /// <summary>
        /// Enables the item divider
        /// </summary>
        public bool ItemDividerEnabled
        {
            get => scrollableView.ItemDividerEnabled;
            set => scrollableView.ItemDividerEnabled = value;
        }

        /// <summary>
        /// Whether ListView is edit mode or not
        /// </summary>
        public bool IsEditMode => scrollableView.IsEditMode;

        /// <summary>
        /// Whether to enable background image per group or not
        /// </summary>
        public bool GroupBackgroundEnabled
        {
            get => scrollableView.GroupBackgroundEnabled;
            set
            {
                // The local flag is kept alongside the view's property so both agree.
                enableGroupBG = value;
                scrollableView.GroupBackgroundEnabled = value;
            }
        }
        /// <summary>
        /// Margin value of background image per group.
        /// </summary>
        public Extents GroupBackgroundUnitPadding
        {
            get => scrollableView.GroupBackgroundUnitPadding;
            set => scrollableView.GroupBackgroundUnitPadding = value;
        }

        /// <summary>
        /// Hidden from editor browsing; assigning replaces the single callback rather than adding
        /// to it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Action<int, int> FocusedItemPositionChanged
        {
            get => itemPositionChanged;
            set => itemPositionChanged = value;
        }


        /// <summary>
        /// The add and remove accessors forward to the shared handler so several listeners can
        /// subscribe.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler<ScrollableBase.FocusedItemPositionChangedEventArgs> FocusedItemPositionChangedEvent
        {
            add
            {
                focusedItemPositionChanged += value;
            }
            remove
            {
                focusedItemPositionChanged -= value;
            }
        }

        /// <summary>
        /// Called when key event is received.
        /// </summary>
        /// <param name="key">the key event</param>
        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down)
            {
                if (key.KeyPressedName == "Up" || key.KeyPressedName == "Down")
                {
                    if (IsEditMode)
                    {
                        // In edit mode Up and Down move the focused item one slot instead of
                        // moving focus.
                        int startIndex = key.KeyPressedName == "Up" ? scrollableView.FocusedItemIndex - 1 : scrollableView.FocusedItemIndex + 1;

                        // Moves outside the editable range are swallowed so focus cannot leave the
                        // edit range while in edit mode.
                        if (startIndex < editModeRangeStart || startIndex > editModeRangeEnd)
                        {
                            return true;
                        }

                        // The arrows are updated for the target index before the move so they
                        // reflect where the item is going.
                        EditModeArrowController.UpdateVisiblity(startIndex);
                        Move(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, startIndex, true);
                        return true;
                    }
                }
                else if (key.KeyPressedName == "Return" || key.KeyPressedName == "KP_Enter")
                {
                    DispatchItemClicked("Click", scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);
                    return true;
                }
            }
            return base.OnKey(key);
        }

        /// <summary>
        /// Enters edit mode.
        /// </summary>
        /// <param name="groupIndex">The group index</param>
        /// <param name="startItemIndex">The index of start item</param>
        /// <param name="endItemIndex">The index of end item</param>
        public void EnterEditMode(int groupIndex, int startItemIndex = 0, int endItemIndex = -1)
        {
            // Re-entering while already editing is ignored, keeping the original range.
            if (IsEditMode)
            {
                return;
            }
            StartEdit(groupIndex, startItemIndex, endItemIndex);
        }

        /// <summary>
        /// Exits edit mode.
        /// </summary>
        /// <param name="submit">Whether to save changes or not</param>
        public void ExitEditMode(bool submit = true)
        {
            // Calling exit while not editing does nothing, so submit is only applied once.
            if (!IsEditMode)
            {
                return;
            }
            ExitEdit(submit);
        }

        internal override string EditArrowOrientation => EditModeArrowController.Orientation.Vertical.ToString();

        internal override Radian PangestureDirection => PanGestureDetector.DirectionVertical;

        internal override void OnPanGestureDetected(Object source, PanGestureDetector.DetectedEventArgs e)
        {
            // Panning is disabled in edit mode so a drag cannot scroll the list while items are
            // being reordered.
            if (IsEditMode)
            {
                return;
            }
            switch (e.PanGesture.State)
            {
                case Gesture.StateType.Started:
                    TouchScrollStarted();
                    break;
                case Gesture.StateType.Continuing:
                    scrollableView.Scroll((int)e.PanGesture.Displacement.Y, false);
                    UpdateRendering(10);
                    break;
                case Gesture.StateType.Finished:
                    TouchScrollFinished(e.PanGesture.Source, e.PanGesture.ScreenVelocity.Y);
                    break;
                default:
                    break;
            }
        }

        internal override ScrollableLayout CreateScrollableLayout()
        {
            return new LinearScrollableLayoutV();
        }

        internal override string GetDividerType()
        {
            return "I_DividerH_Center";
        }

        internal override string ConvertWheelEventToKeyPressedName(View.WheelEventArgs e)
        {
            return GestureDetector.Instance.ConvertWheelEventToVertical(e);
        }

        internal override void ItemDragStart(int groupIndex, int itemIndex, PanGestureDetector.DetectedEventArgs e)
        {
            RenderEvent renderEvent = new RenderEvent
            {
                requestType = RenderEvent.EType.DRAG_PREPARE,
                indexGroup = groupIndex,
                indexItem = itemIndex,
            };
            // The starting screen position is remembered so later drag moves can be measured
            // against it.
            startScreenPositionY = e.PanGesture.ScreenPosition.Y;
            // The item's current Y lets the renderer place the dragged item relative to where it
            // started.
            renderEvent.drag.startItemPosY = scrollableView.GetItemPositionY(groupIndex, itemIndex);
            scrollableView.PostRenderEvent(renderEvent);
        }

        internal override void ItemDragging(PanGestureDetector.DetectedEventArgs e)
        {
            RenderEvent renderEvent = new RenderEvent
            {
                requestType = RenderEvent.EType.DRAG_MOVED,
            };
            // The per-event displacement and the total offset from the drag start are both sent to
            // the renderer.
            renderEvent.drag.y = (int)e.PanGesture.ScreenDisplacement.Y;
            renderEvent.drag.offsetY = e.PanGesture.ScreenPosition.Y - startScreenPositionY;
            scrollableView.PostRenderEvent(renderEvent);
        }
    }
}
