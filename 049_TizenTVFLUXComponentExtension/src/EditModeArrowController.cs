/*
 * Shows arrow indicators around the focused item in an edit mode and turns taps on them into
 * navigation key presses. Default animated arrows are created on first use. They are attached as
 * children of the focused component and placed just outside its edges. Each tap feeds a key-down
 * event for the matching direction to the window. The orientation string and singleOrientation
 * select the left/right pair, the up/down pair, or both. In single-orientation mode, the previous
 * and next arrows are hidden at the ends of the edit range. Callers call AttachArrows or
 * RePositionArrows when focus moves, DetachArrows when leaving edit mode, and Dispose to release
 * what this controller created.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;
using UIConfig = Tizen.TV.UIFW.UIConfig;
using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// EditModeArrowController
    /// </summary>
    internal class EditModeArrowController : IDisposable
    {
        /// <summary>
        /// Left arrow, created by the EditModeArrowLeft getter unless a caller assigned one; the
        /// other three arrow fields work the same way through their own properties.
        /// </summary>
        private Component editArrowLeft = null;

        private Component editArrowRight = null;

        private Component editArrowUp = null;

        private Component editArrowDown = null;

        /// <summary>
        /// Compared exactly with "Horizontal"; any other value, including null, selects the up/down
        /// arrows when singleOrientation is true.
        /// </summary>
        private readonly string orientation;

        /// <summary>
        /// Key object reused for every fed key event; it is created on the first tap and released
        /// in Dispose.
        /// </summary>
        private Key key;

        /// <summary>
        /// True only while the matching left (prev) or right (next) arrow came from
        /// CreateDefaultArrow; the setters and Dispose dispose only such arrows and leave
        /// caller-supplied ones alone.
        /// </summary>
        private bool isDefaultEditArrowPrev = false;
        private bool isDefaultEditArrowNext = false;

        /// <summary>
        /// When false, both arrow pairs are positioned and sized, and no hiding at the range ends
        /// takes place.
        /// </summary>
        private bool singleOrientation = true;

        public Dictionary<string, object> EditArrowPrevPropertyMap { get; set; }

        public Dictionary<string, object> EditArrowNextPropertyMap { get; set; }

        /// <summary>
        /// The getter never returns null, because reading an empty field builds a default arrow.
        /// The setter disposes only a default arrow; a previously assigned custom arrow is replaced
        /// without being disposed or unparented. Assigning null makes the next read create a fresh
        /// default.
        /// </summary>
        public Component EditModeArrowRight
        {
            get
            {
                if (editArrowRight == null)
                {
                    editArrowRight = CreateDefaultArrow(ArrowDirection.Right);
                    isDefaultEditArrowNext = true;
                }
                return editArrowRight;
            }
            set
            {
                if (editArrowRight != null && isDefaultEditArrowNext)
                {
                    editArrowRight.ResourcesLoaded -= Arrow_ResourcesLoaded;
                    editArrowRight.Dispose();
                    editArrowRight = null;
                }
                isDefaultEditArrowNext = false;
                editArrowRight = value;
            }
        }

        public Component EditModeArrowLeft
        {
            get
            {
                if (editArrowLeft == null)
                {
                    editArrowLeft = CreateDefaultArrow(ArrowDirection.Left);
                    isDefaultEditArrowPrev = true;
                }
                return editArrowLeft;
            }
            set
            {
                if (editArrowLeft != null && isDefaultEditArrowPrev)
                {
                    editArrowLeft.ResourcesLoaded -= Arrow_ResourcesLoaded;
                    editArrowLeft.Dispose();
                    editArrowLeft = null;
                }
                isDefaultEditArrowPrev = false;
                editArrowLeft = value;
            }
        }

        /// <summary>
        /// Up and down have no setter, so they can only hold default arrows; Dispose therefore
        /// disposes them without checking a flag.
        /// </summary>
        public Component EditModeArrowUp
        {
            get
            {
                if (editArrowUp == null)
                {
                    editArrowUp = CreateDefaultArrow(ArrowDirection.Up);
                }
                return editArrowUp;
            }
        }

        public Component EditModeArrowDown
        {
            get
            {
                if (editArrowDown == null)
                {
                    editArrowDown = CreateDefaultArrow(ArrowDirection.Down);
                }
                return editArrowDown;
            }
        }

        /// <summary>
        /// Linear-index bounds used by UpdateSingleOrientationVisibility. The previous arrow hides
        /// when index &lt;= start, and the next arrow hides when index &gt;= end. With start 0 and
        /// end 4: index 0 hides prev, index 4 hides next, and index 2 shows both. With both left at
        /// 0, both arrows hide at index 0.
        /// </summary>
        public int EditItemRangeStart { get; set; } = 0;

        public int EditItemRangeEnd { get; set; } = 0;

        public int EditModeFocusedItemUnitGap { get; set; } = 12;

        /// <summary>
        /// Gap in display units between the focused item's edge and each arrow; it is converted to
        /// pixels on every reposition.
        /// </summary>
        public int EditModeIndicatorUnitGap { get; set; } = 0;

        /// <summary>
        /// Chooses which horizontal arrow counts as "next": right for LTR, left otherwise.
        /// </summary>
        internal UIDirection UIDirection { get; set; } = UIDirection.LTR;

        internal bool ArrowVisibility { get; set; } = true;

        internal enum Orientation
        {
            Horizontal,

            Vertical,

            HorizontalAndVertical
        }

        /// <summary>
        /// Picks the name suffix and rotation in CreateDefaultArrow.
        /// </summary>
        private enum ArrowDirection
        {
            Left,

            Right,

            Up,

            Down
        }

        /// <summary>
        /// EditModeArrowController constructor
        /// </summary>
        public EditModeArrowController(string orientation, bool singleOrientation = true)
        {
            this.orientation = orientation;
            this.singleOrientation = singleOrientation;
        }

        /// <summary>
        /// Dispose EditModeArrowController
        /// </summary>
        public void Dispose()
        {
            // Left and right are disposed only if this controller created them, but both fields
            // are cleared either way, so caller-supplied arrows are simply dropped. Each arrow is
            // unsubscribed from ResourcesLoaded before it is disposed.
            if (editArrowRight != null && isDefaultEditArrowNext)
            {
                editArrowRight.ResourcesLoaded -= Arrow_ResourcesLoaded;
                editArrowRight.Dispose();
            }

            if (editArrowLeft != null && isDefaultEditArrowPrev)
            {
                editArrowLeft.ResourcesLoaded -= Arrow_ResourcesLoaded;
                editArrowLeft.Dispose();
            }

            editArrowRight = null;
            editArrowLeft = null;

            if (editArrowUp != null)
            {
                editArrowUp.ResourcesLoaded -= Arrow_ResourcesLoaded;
                editArrowUp.Dispose();
                editArrowUp = null;
            }
            if (editArrowDown != null)
            {
                editArrowDown.ResourcesLoaded -= Arrow_ResourcesLoaded;
                editArrowDown.Dispose();
                editArrowDown = null;
            }

            if (key != null)
            {
                key.Dispose();
                key = null;
            }
        }

        /// <summary>
        /// Attach arrow to itemView
        /// </summary>
        public void AttachArrows(Component focusedComp, int focusedLinearIndex)
        {
            // A null focus is ignored, so the arrows stay wherever they were last attached.
            if (focusedComp == null)
            {
                return;
            }

            FluxExLogger.DebugP("Comp id [%d1] focusedLinearIndex [%d2]", focusedComp.ID, focusedLinearIndex);

            RePositionArrows(focusedComp, focusedLinearIndex);
        }

        /// <summary>
        /// RePositionArrows
        /// </summary>
        public void RePositionArrows(Component focusedComp, int focusedLinearIndex)
        {
            // Visibility is recomputed only in single-orientation mode. In dual mode all four
            // arrows keep whatever shown or hidden state they already had.
            if (singleOrientation)
            {
                if (orientation == "Horizontal")
                {
                    RePositionHorizontalArrows(focusedComp);
                }
                else
                {
                    RePositionVerticalArrows(focusedComp);
                }

                UpdateSingleOrientationVisibility(focusedLinearIndex);
            }
            else
            {
                RePositionHorizontalArrows(focusedComp);
                RePositionVerticalArrows(focusedComp);
            }

        }

        /// <summary>
        /// RePositionHorizontalArrows
        /// </summary>
        private void RePositionHorizontalArrows(Component focusedComp)
        {
            // Unparenting first lets an arrow still attached to the previously focused item move
            // to the new one. Reading these properties also creates the default arrows if none
            // exist yet.
            EditModeArrowLeft.Unparent(); 
            EditModeArrowRight.Unparent();
            focusedComp.Attach(EditModeArrowLeft);
            focusedComp.Attach(EditModeArrowRight);

            // convert gap unit to pixel
            int gap = DisplayMetrics.Instance.UnitToPixel(EditModeIndicatorUnitGap);
            // Positions are relative to the focused component, which is now the parent. Example:
            // arrow 30x30, gap 10 px, component 200x100. Left X = -30 - 10 = -40, right X = 200 +
            // 10 = 210, and both Y = (100 - 30) / 2 = 35, so the arrows are vertically centred.
            EditModeArrowLeft.PositionX = -EditModeArrowLeft.SizeWidth - gap;
            EditModeArrowLeft.PositionY = (focusedComp.SizeHeight - EditModeArrowLeft.SizeHeight) / 2;
            EditModeArrowRight.PositionX = focusedComp.SizeWidth + gap;
            EditModeArrowRight.PositionY = (focusedComp.SizeHeight - EditModeArrowRight.SizeHeight) / 2;

            FluxExLogger.DebugP("Comp ID [%d1] Comp Size [%d2,%d3] EditModeArrowLeft position [%f1,%f2] EditModeArrowRight position [%f3,%f4]",
                                focusedComp.ID, (int)focusedComp.SizeWidth, (int)focusedComp.SizeHeight, EditModeArrowLeft.PositionX, EditModeArrowLeft.PositionY, EditModeArrowRight.PositionX, EditModeArrowRight.PositionY);

            // Touch and tap input let a tap raise Execute, which the handler turns into a fed key
            // press.
            EditModeArrowLeft.InputEnabler["Touch"] = true;
            EditModeArrowLeft.InputEnabler["Tap"] = true;
            EditModeArrowLeft.Execute += this.OnEditArrowLeftExecute;
            EditModeArrowRight.InputEnabler["Touch"] = true;
            EditModeArrowRight.InputEnabler["Tap"] = true;
            EditModeArrowRight.Execute += this.OnEditArrowRightExecute;
        }

        /// <summary>
        /// RePositionVerticalArrows
        /// </summary>
        private void RePositionVerticalArrows(Component focusedComp)
        {
            EditModeArrowUp.Unparent();
            EditModeArrowDown.Unparent();
            focusedComp.Attach(EditModeArrowUp);
            focusedComp.Attach(EditModeArrowDown);

            // convert gap unit to pixel
            int gap = DisplayMetrics.Instance.UnitToPixel(EditModeIndicatorUnitGap);
            // Mirrors the horizontal layout: both arrows are centred horizontally, Up sits its own
            // height plus the gap above the top edge, and Down sits the gap below the bottom edge.
            EditModeArrowUp.PositionX = (focusedComp.SizeWidth - EditModeArrowUp.SizeWidth) / 2;
            EditModeArrowUp.PositionY = -EditModeArrowUp.SizeHeight - gap;
            EditModeArrowDown.PositionX = (focusedComp.SizeWidth - EditModeArrowDown.SizeWidth) / 2;
            EditModeArrowDown.PositionY = focusedComp.SizeHeight + gap;

            FluxExLogger.DebugP("Comp ID [%d1] Comp Size [%d2,%d3] EditModeArrowUp position [%f1,%f2] EditModeArrowDown position [%f3,%f4]", 
                focusedComp.ID, (int)focusedComp.SizeWidth, (int)focusedComp.SizeHeight, EditModeArrowUp.PositionX, EditModeArrowUp.PositionY, EditModeArrowDown.PositionX, EditModeArrowDown.PositionY);

            EditModeArrowUp.InputEnabler["Touch"] = true;
            EditModeArrowUp.InputEnabler["Tap"] = true;
            EditModeArrowUp.Execute += this.OnEditArrowUpExecute;
            EditModeArrowDown.InputEnabler["Touch"] = true;
            EditModeArrowDown.InputEnabler["Tap"] = true;
            EditModeArrowDown.Execute += this.OnEditArrowDownExecute;
        }

        /// <summary>
        /// Each handler maps one arrow to a navigation key name, so tapping an arrow acts like
        /// pressing that direction key.
        /// </summary>
        private void OnEditArrowLeftExecute(object sender, Component.ExecuteEventArgs e)
        {
            FeedKeyEvent("Left");
        }

        private void OnEditArrowRightExecute(object sender, Component.ExecuteEventArgs e)
        {
            FeedKeyEvent("Right");
        }

        private void OnEditArrowDownExecute(object sender, Component.ExecuteEventArgs e)
        {
            FeedKeyEvent("Down");
        }

        private void OnEditArrowUpExecute(object sender, Component.ExecuteEventArgs e)
        {
            FeedKeyEvent("Up");
        }

        /// <summary>
        /// Only a key-down state is fed. The same Key instance is changed and fed again on each
        /// tap.
        /// </summary>
        private void FeedKeyEvent(string keyPressedName)
        {
            if (key == null)
            {
                key = new Key();
            }
            key.KeyPressedName = keyPressedName;
            key.State = Key.StateType.Down;
            Window.Instance.FeedKey(key);
        }

        /// <summary>
        /// DetachArrows
        /// </summary>
        public void DetachArrows()
        {
            // These checks never fail, because the getters build default arrows on demand. Calling
            // this before any attach therefore creates all four default arrows and then detaches
            // them.
            if (EditModeArrowLeft != null)
            {
                EditModeArrowLeft.Unparent();
                EditModeArrowLeft.InputEnabler["Touch"] = false;
                EditModeArrowLeft.InputEnabler["Tap"] = false;
                EditModeArrowLeft.Execute -= this.OnEditArrowLeftExecute;
            }

            if (EditModeArrowRight != null)
            {
                EditModeArrowRight.Unparent();
                EditModeArrowRight.InputEnabler["Touch"] = false;
                EditModeArrowRight.InputEnabler["Tap"] = false;
                EditModeArrowRight.Execute -= this.OnEditArrowRightExecute;
            }

            if (EditModeArrowUp != null)
            {
                EditModeArrowUp.Unparent();
                EditModeArrowUp.InputEnabler["Touch"] = false;
                EditModeArrowUp.InputEnabler["Tap"] = false;
                EditModeArrowUp.Execute -= this.OnEditArrowUpExecute;
            }

            if (EditModeArrowDown != null)
            {
                EditModeArrowDown.Unparent();
                EditModeArrowDown.InputEnabler["Touch"] = false;
                EditModeArrowDown.InputEnabler["Tap"] = false;
                EditModeArrowDown.Execute -= this.OnEditArrowDownExecute;
            }
        }

        /// <summary>
        /// UpdateArrowSize
        /// </summary>
        public void UpdateArrowSize(UnitSize unitSize)
        {
            // Resizes the same arrow set that RePositionArrows uses: one pair in
            // single-orientation mode, all four otherwise.
            if (singleOrientation)
            {
                if (orientation == "Horizontal")
                {
                    EditModeArrowRight.UnitSize = unitSize;
                    EditModeArrowLeft.UnitSize = unitSize;
                }
                else
                {
                    EditModeArrowDown.UnitSize = unitSize;
                    EditModeArrowUp.UnitSize = unitSize;
                }
            }
            else
            {
                EditModeArrowDown.UnitSize = unitSize;
                EditModeArrowUp.UnitSize = unitSize;

                EditModeArrowRight.UnitSize = unitSize;
                EditModeArrowLeft.UnitSize = unitSize;
            }
        }

        /// <summary>
        /// UpdateVisiblity
        /// </summary>
        public void UpdateVisiblity(int linearIndex)
        {
            // Does nothing when singleOrientation is false.
            if (singleOrientation)
            {
                UpdateSingleOrientationVisibility(linearIndex);
            }
        }

        private void UpdateSingleOrientationVisibility(int linearIndex)
        {
            // Maps the physical arrows to previous and next. In RTL the left arrow means "next",
            // so the range check hides the correct side. Vertical layouts always use Down as next
            // and Up as previous.
            Component prevArrow, nextArrow;
            if (orientation == "Horizontal")
            {
                if (UIDirection == UIDirection.LTR)
                {
                    nextArrow = EditModeArrowRight;
                    prevArrow = EditModeArrowLeft;
                }
                else
                {
                    nextArrow = EditModeArrowLeft;
                    prevArrow = EditModeArrowRight;
                }
            }
            else
            {
                nextArrow = EditModeArrowDown;
                prevArrow = EditModeArrowUp;
            }

            if (prevArrow != null)
            {
                // Hides on <= rather than == so that an index below the range start also hides the
                // arrow; the next-arrow check mirrors this with >=.
                if (linearIndex <= EditItemRangeStart)
                {
                    prevArrow.Hide();
                }
                else
                {
                    prevArrow.Show();
                }
            }

            if (nextArrow != null)
            {
                if (linearIndex >= EditItemRangeEnd)
                {
                    nextArrow.Hide();
                }
                else
                {
                    nextArrow.Show();
                }
            }
        }

        /// <summary>
        /// Builds a 6x6-unit frame-animation arrow from a shared resource folder, loaded
        /// asynchronously on a transparent background. Every direction uses the same image, rotated
        /// about the Z axis: 0 degrees for left, 180 for right, 90 for up and 270 for down. The
        /// name gets the direction appended, for example "MovingArrowLeft".
        /// </summary>
        private FrameImageBox CreateDefaultArrow(ArrowDirection arrowDirection)
        {
            FrameImageBox arrow = new FrameImageBox();
            arrow.Name = "MovingArrow" + arrowDirection;
            arrow.UnitSizeWidth = 6;
            arrow.UnitSizeHeight = 6;

            arrow.SynchronousLoading = false;

            arrow.FolderPath = UIConfig.ResourceUtility.GetCommonResourcePath("i_icon_arrow_s");
            arrow.BackgroundColor = Color.Transparent;
            arrow.LoopCount = -1;
            // Every removal path (the setters and Dispose) unsubscribes this handler before
            // disposing, so a disposed arrow keeps no link back to the controller.
            arrow.ResourcesLoaded += Arrow_ResourcesLoaded;
            arrow.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_PlaneItem_Off"; ;
            StateUtility.UpdatePressedOpacityValue(arrow, Constant.OPACITY_PRESSED);
            if (arrowDirection == ArrowDirection.Left)
            {
                arrow.Orientation = new Rotation(new Radian(new Degree(0.0f)), (Vector3)PositionAxis.Z);
            }
            else if (arrowDirection == ArrowDirection.Right)
            {
                arrow.Orientation = new Rotation(new Radian(new Degree(180.0f)), (Vector3)PositionAxis.Z);
            }
            else if (arrowDirection == ArrowDirection.Up)
            {
                arrow.Orientation = new Rotation(new Radian(new Degree(90.0f)), (Vector3)PositionAxis.Z);
            }
            else if (arrowDirection == ArrowDirection.Down)
            {
                arrow.Orientation = new Rotation(new Radian(new Degree(270.0f)), (Vector3)PositionAxis.Z);
            }
            return arrow;
        }

        /// <summary>
        /// Because loading is asynchronous, the frame count is known only once this event fires.
        /// The handler then moves the arrow straight to its last frame, and ignores senders that
        /// are not a FrameImageBox.
        /// </summary>
        private void Arrow_ResourcesLoaded(object sender, EventArgs e)
        {
            FrameImageBox arrow = sender as FrameImageBox;
            if (arrow != null)
            {
                int lastFrameIndex = arrow.LastFrameIndex;
                FluxExLogger.InfoP("LastFrameIndex [%d1]", lastFrameIndex);
                arrow.CurrentFrameIndex = lastFrameIndex;
            }
        }
    };
}
