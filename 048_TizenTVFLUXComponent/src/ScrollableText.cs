/*
 * A focusable component that clips a multi-line TextBox to its own bounds and scrolls it by moving
 * the box's Y position. Up and Down keys go through OnKey and Move to ScrollText, which steps by
 * one line or by a page of whole lines. Wheel events are first turned into a synthetic key press
 * and follow the same path. Pan gestures drag the box directly, and a finished pan animates a
 * fling. Scrolling and changes to text, enlargement or layout raise TextPositionYChanged, so
 * listeners can track the box. A background plate fills the component and is shown only while the
 * focused state is applied.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class ScrollableText : Component
    {
        /// <summary>
        /// Background plate sized to this component; it is hidden at creation and toggled in
        /// ApplyComponentStateSpec.
        /// </summary>
        private UIPlate uiPlate;
        /// <summary>
        /// Scrolled content. When it is taller than this component, its PositionY stays between 0
        /// (top shown) and SizeHeight - textBox.SizeHeight (bottom shown).
        /// </summary>
        private TextBox textBox;
        //Instead of ScrollView, normal View shows better render effect when Text clipping.
        private PanGestureDetector panGestureDetector;
        /// <summary>
        /// Created on the first fling and reused afterwards. A new pan stops it, so dragging starts
        /// from where the box currently is.
        /// </summary>
        private FluxAnimationPlayer scrollAni;

        private ScrollTypes scrollType;
        /// <summary>
        /// Pixel step for one key scroll, recomputed by UpdateScrollDistance before every key
        /// scroll.
        /// </summary>
        private int scrollDistance;

        private EventHandler<int> textNaturalHeightChangedEventHandler;
        private EventHandler<Vector2> textPositionYChangedEventHandler;
        /// <summary>
        /// When false, ApplyComponentStateSpec returns at once, so the plate keeps its current
        /// visibility and the base state handling is skipped too.
        /// </summary>
        internal bool TextBackgroundEnabled { get; set; } = true;

        public ScrollableText() : base()
        {
            Initialize();
        }

        /// <summary>
        /// The navigation sound plays for Up or Down even when the text cannot move. The result is
        /// true only if the box moved, and it is false for any other direction.
        /// </summary>
        public bool Move(string direction)
        {
            FluxLogger.InfoP($"--- direction = %s1", direction);

            if (direction == "Up" || direction == "Down")
            {
                AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
                return ScrollText(direction);
            }
            return false;
        }

        public TextBox GetTextBox()
        {
            return textBox;
        }

        /// <summary>
        /// It is disposed. When called by the user, it is called by destructor and Dispose function. When it is called by system, it is called only Dispose function.
        /// </summary>
        /// <param name="type">type is indicating it is called by user or system.</param>
        protected override void Dispose(DisposeTypes type)
        {
            // On explicit disposal, handlers are detached before the plate, the animation and the
            // text box are destroyed. The enlarge handler is removed before textBox is released.
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                //remove event
                Relayout -= OnRelayout;
                WheelEvent -= OnWheelEvent;

                if (panGestureDetector != null)
                {
                    panGestureDetector.Detected -= OnPanGestureDetected;
                    panGestureDetector.DetachAll();
                    panGestureDetector.Dispose();
                    panGestureDetector = null;

                }

                DestroyUtility.DestroyFluxAnimationPlayer(ref scrollAni);

                DestroyUtility.DestroyView(ref uiPlate);
                textBox.EnlargeChangedEvent -= OnEnlargeChangedEvent;
                DestroyUtility.DestroyView(ref textBox);
            }

            base.Dispose(type);
        }

        /// <summary>
        /// The argument is the text box's current height in pixels, truncated to int.
        /// </summary>
        public event EventHandler<int> TextNaturalHeightChanged
        {
            add
            {
                textNaturalHeightChangedEventHandler += value;
            }
            remove
            {
                textNaturalHeightChangedEventHandler -= value;
            }
        }

        /// <summary>
        /// The Vector2 carries the text box height in X and its Y position in Y, not an x/y point.
        /// </summary>
        public event EventHandler<Vector2> TextPositionYChanged
        {
            add
            {
                textPositionYChangedEventHandler += value;
            }
            remove
            {
                textPositionYChangedEventHandler -= value;
            }
        }

        /// <summary>
        /// A change takes effect on the next key scroll, because the step is recomputed there.
        /// </summary>
        public ScrollTypes ScrollType
        {
            get
            {
                return scrollType;
            }
            set
            {
                if (scrollType == value)
                    return;
                scrollType = value;
            }
        }

        public string Text
        {
            get => textBox.Text;
            // New text writes 0 to the box's Position2D Y and then notifies both events with the
            // new height.
            set
            {
                textBox.Text = value;
                FluxLogger.InfoP("text = %s1, w = %d1, h = %d2", value, (int)textBox.SizeWidth, (int)textBox.SizeHeight);
                textBox.Position2D.Y = 0;
                SendTextNaturalHeightChangedEvent();
                SendTextPositionYChangedEvent();
            }
        }

        /// <summary>
        /// The padding's Top and Bottom also widen the end-stop threshold in ScrollUp and
        /// ScrollDown.
        /// </summary>
        public Extents UnitPadding
        {
            get => textBox.UnitPadding;
            set => textBox.UnitPadding = value;
        }

        private void Initialize()
        {
            // The plate is added before the text box, so it comes first in the child order.
            // Clipping to the bounding box hides the parts of the taller box that lie outside this
            // component.
            CreateUIPlate();
            CreateTextBox();

            Focusable = true;
            ClippingMode = ClippingModeType.ClipToBoundingBox;
            scrollType = ScrollTypes.Line;
            panGestureDetector = new PanGestureDetector();
            panGestureDetector.Attach(textBox);
            panGestureDetector.AddDirection(PanGestureDetector.DirectionVertical);
            panGestureDetector.Detected += OnPanGestureDetected;
            PointingBehavior = PointingBehaviorMode.ExecuteIsFocus;
            Relayout += OnRelayout;
            WheelEvent += OnWheelEvent;

        }

        /// <summary>
        /// Gets the position y of the updated textbox.
        /// </summary>
        /// <param name="posY">The position y</param>
        private float GetUpdatedTextBoxPositionY(float posY)
        {
            // Adds posY to the current Y and clamps the result to [SizeHeight -
            // textBox.SizeHeight, 0]. If the box fits, the current Y is returned unchanged.
            // Example: component 300, box 900, Y -500, posY -200 gives -700, which is clamped to
            // -600.
            float textBoxY = textBox.PositionY;

            if (textBox.SizeHeight <= SizeHeight)
            {
                return textBoxY;
            }
            else
            {
                textBoxY += posY;
                if (textBoxY < SizeHeight - textBox.SizeHeight)
                {
                    textBoxY = SizeHeight - textBox.SizeHeight;
                }
                else if (textBoxY > 0)
                {
                    textBoxY = 0;
                }

                return textBoxY;
            }
        }

        private void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            // Only primary-button pans scroll the text.
            if (!GestureDetector.Instance.IsPrimaryMouseButton(e.PanGesture))
                return;

            if (e.PanGesture.State == Gesture.StateType.Started)
            {
                // Stops a running fling before the drag takes over, so the two do not fight over
                // PositionY.
                if (scrollAni != null)
                    scrollAni.Stop(FluxAnimationPlayer.EndActions.StopFinal);
            }
            else if (e.PanGesture.State == Gesture.StateType.Continuing)
            {
                // Adds the displacement reported for this pan event to the current Y, clamped.
                textBox.PositionY = GetUpdatedTextBoxPositionY(e.PanGesture.ScreenDisplacement.Y);
            }
            else if (e.PanGesture.State == Gesture.StateType.Finished)
            {
                // The fling target is velocity times 100 added to the current Y, then clamped. For
                // example, velocity -3 gives 300 px further toward the bottom.
                float screenOffsetY = GetUpdatedTextBoxPositionY(e.PanGesture.ScreenVelocity.Y * 100);

                if (scrollAni == null)
                    scrollAni = new FluxAnimationPlayer(MotionTypes.Scroll_01);

                scrollAni.Clear();
                scrollAni.AnimateTo(textBox, "PositionY", screenOffsetY);
                scrollAni.Play();
            }

            // Raised for every pan state. At Finished it fires right after Play starts, so it
            // reports the position before the fling has moved the box.
            SendTextPositionYChangedEvent();
        }

        /// <summary>
        /// Create UIPlate.
        /// </summary>
        private void CreateUIPlate()
        {
            // Fills its parent and stays hidden until a focused state shows it.
            uiPlate = new UIPlate()
            {
                Name = "BG",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent
            };
            uiPlate.Hide();
            Add(uiPlate);
        }

        /// <summary>
        /// Create TextBox.
        /// </summary>
        private void CreateTextBox()
        {
            // IsTextEnlarge lets the box raise EnlargeChangedEvent. OverflowOption is set to the
            // same value again in OnRelayout.
            textBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "TextBox",
                IsTextEnlarge = true,
                OverflowOption = 3
            };
            textBox.EnlargeChangedEvent += OnEnlargeChangedEvent;
            Add(textBox);
        }

        private void OnEnlargeChangedEvent(object sender, EventArgs e)
        {
            // The local variable shadows the field, so the event's sender is the box that gets
            // reset.
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                // Enlargement can change the box height, so the scroll goes back to the top before
                // both events are sent.
                textBox.PositionY = 0;

                SendTextNaturalHeightChangedEvent();
                SendTextPositionYChangedEvent();
            }
        }

        public override bool OnKey(Key key)
        {
            // Only key-down presses that map to a vertical name are handled. Every other key
            // returns false so it can propagate.
            if (key.State == Key.StateType.Down)
            {
                string keyPressedName = TVKeyExtension.KeyPressedNameInVerticalDirection(key);
                switch (keyPressedName)
                {
                    case "Up":
                    case "Down":
                        return Move(keyPressedName);
                    default:
                        break;
                }
            }

            return false;
        }

        private bool OnWheelEvent(object source, WheelEventArgs e)
        {
            // A null name means the wheel event has no vertical meaning and is left unhandled.
            string keyPressedName = GestureDetector.Instance.ConvertWheelEventToVertical(e);
            if (keyPressedName == null) return false;

            // A synthetic key-down reuses the key path, including the navigation sound.
            Key key = new Key();
            key.KeyPressedName = keyPressedName;
            key.State = Key.StateType.Down;

            return OnKey(key);
        }

        private void OnRelayout(object sender, EventArgs e)
        {
            float width = 0;
            float height = 0;
            string name = null;
            // Width and height come from the sender only when it is a Component; otherwise the box
            // width becomes 0.
            Component component = sender as Component;
            if (component != null)
            {
                width = component.SizeWidth;
                height = component.SizeHeight;
                name = component.Name;
            }

            // Only the width is forced, and the box keeps its own height so it can be taller than
            // this component and scroll. Any scroll offset is reset to the top.
            textBox.SizeWidth = width;
            textBox.Position2D.Y = 0;
            textBox.OverflowOption = 3;

            SendTextNaturalHeightChangedEvent();
            SendTextPositionYChangedEvent();

            // The plate is resized explicitly to this component's current size.
            uiPlate.SizeWidth = SizeWidth;
            uiPlate.SizeHeight = SizeHeight;
            uiPlate.UpdateLayout();

            FluxLogger.InfoP("name = %s1, width = %d1, height = %d2, textBox.Height = %d3", name, (int)width, (int)height, (int)textBox.SizeHeight);
        }

        /// <summary>
        /// update scroll distance
        /// </summary>
        private void UpdateScrollDistance()
        {
            // Line height is the box height divided by LineCount, truncated to int, and stays 0
            // when there are no lines.
            int lineHeight = 0;
            if (textBox.LineCount > 0)
            {
                lineHeight = (int)(textBox.SizeHeight / textBox.LineCount);
            }
            FluxLogger.InfoP("lineHeight = %d1", lineHeight);

            if (scrollType == ScrollTypes.Line)
            {
                scrollDistance = lineHeight;
            }
            else
            {
                scrollDistance = (int)((float)SizeHeight / lineHeight) * lineHeight;
                FluxLogger.InfoP("scrollDistance = %d1", scrollDistance);
            }
        }

        private bool ScrollText(string direction)
        {
            float textBoxHeight = textBox.SizeHeight;
            float textBoxY = textBox.PositionY;
            float windowsHeight = SizeHeight;
            FluxLogger.InfoP("textBoxHeight = %d1, textBoxY = %d2, windowsHeight = %d3", (int)textBoxHeight, (int)textBoxY, (int)windowsHeight);

            bool scrolled = false;

            // If the box fits inside the component there is nothing to scroll, and no event is
            // raised.
            if (textBoxHeight <= windowsHeight)
            {
                FluxLogger.InfoP("textBox's height <= windows's height, can't be scrolled.");
                return scrolled;
            }

            UpdateScrollDistance();

            if (direction == "Up")
            {
                scrolled = ScrollUp(textBoxHeight, textBoxY, windowsHeight);
            }
            else
            {
                scrolled = ScrollDown(textBoxHeight, textBoxY, windowsHeight);
            }

            // Raised even when the scroll helper returns false at an end.
            SendTextPositionYChangedEvent();

            return scrolled;
        }

        private bool ScrollUp(float textBoxHeight, float textBoxY, float windowsHeight)
        {
            // A Y of 0 or more means the top line is already visible.
            if (textBoxY >= 0)
            {
                FluxLogger.InfoP("textBox has been scrolled to top, can't be scrolled up anymore.");
                return false;
            }

            // How far the top of the box is hidden above the component.
            float remainDistance = -textBoxY;

            // A full step is taken only if, after it, more than the top padding would still be
            // hidden; otherwise the box snaps to 0. Example: Y -100, step 48, padding 10 px: 100 ≥
            // 58 gives -52, then 52 < 58 snaps to 0.
            if (remainDistance >= scrollDistance + UnitToPixel((int)UnitPadding.Top))
            {
                textBoxY += scrollDistance;
            }
            else
            {
                textBoxY += remainDistance;
            }
            FluxLogger.InfoP("scrollDistance = %d1, remainDistance = %d2, textBoxY = %d3", scrollDistance, (int)remainDistance, (int)textBoxY);

            textBox.PositionY = textBoxY;

            return true;
        }

        private bool ScrollDown(float textBoxHeight, float textBoxY, float windowsHeight)
        {
            // At or past SizeHeight - textBox.SizeHeight the bottom is already visible.
            if (textBoxY <= windowsHeight - textBoxHeight)
            {
                FluxLogger.InfoP("textBox has been scrolled to bottom, can't be scrolled down anymore.");
                return false;
            }

            // How far the bottom of the box extends below the component. Example: box 900, window
            // 300, Y -550 gives 50, so a 48 px step plus any padding snaps Y to -600.
            float remainDistance = textBoxHeight - windowsHeight + textBoxY;
            if (remainDistance >= scrollDistance + UnitToPixel((int)UnitPadding.Bottom))
            {
                textBoxY -= scrollDistance;
            }
            else
            {
                textBoxY -= remainDistance;
            }
            FluxLogger.InfoP("scrollDistance = %d1, remainDistance = %d2, textBoxY = %d3", scrollDistance, (int)remainDistance, (int)textBoxY);

            textBox.PositionY = textBoxY;

            return true;
        }

        private void SendTextNaturalHeightChangedEvent()
        {
            textNaturalHeightChangedEventHandler?.Invoke(this, (int)textBox.SizeHeight);
        }

        private void SendTextPositionYChangedEvent()
        {
            textPositionYChangedEventHandler?.Invoke(this, new Vector2(textBox.SizeHeight, textBox.Position2D.Y));
        }

        internal override void ApplyComponentStateSpec(string currentState, FluxAnimationPlayer animator = null)
        {
            if (!TextBackgroundEnabled || uiPlate == null)
            {
                return;
            }
            // The plate is shown only while the state string contains the focused state.
            if (currentState.Contains(StateUtility.Focused))
            {
                uiPlate.Show();
            }
            else
            {
                uiPlate.Hide();
            }

            base.ApplyComponentStateSpec(currentState, animator);
        }

        /// <summary>
        /// Line scrolls one text line per key press; Page scrolls as many whole lines as fit in the
        /// component.
        /// </summary>
        public enum ScrollTypes
        { Line, Page };
    }
}
