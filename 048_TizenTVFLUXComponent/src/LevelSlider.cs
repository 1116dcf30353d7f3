/*
 * Implements a horizontal level picker: a row of evenly spaced dots over a gradient bar, a movable
 * handle, and an optional tooltip. Keys (IncreaseCurrentDot, DecreaseCurrentDot,
 * SelectCurrentDot), dot execution, taps on the track and drags of the handle all move
 * currentDotIndex, which is the position being browsed. Releasing the handle or calling
 * SelectCurrentDot confirms that position into selectedDotIndex and recolors the chosen dot.
 * Moving through the CurrentDotIndex property raises ValueChangedEvent and animates the handle
 * onto the dot; when that animation ends the tooltip is shown for two seconds unless focus effects
 * are on. UpdateLayout must run with a nonzero width to place the dots before handle positions
 * mean anything, and each dot finds its index by parsing its Name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.Application.Window;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.NUI.PanGestureDetector;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Holds two indices. currentDotIndex is where the handle is. selectedDotIndex is the confirmed
    /// level, and is -1 until something is selected.
    /// </summary>
    internal class LevelSlider : Component
    {
        /// <summary>
		/// ValueChangedHandler Event
		/// </summary>
        public class ValueChangedArgs : EventArgs
        {
            /// <summary>
            /// Index before the move. The event fires before the field is updated, so reading the
            /// CurrentDotIndex property inside a handler also returns this old value.
            /// </summary>
            public int CurrentDotIndex;
            public int NextDotIndex;
        };

        /// <summary>
        /// DotHoveredHandler Event
        /// </summary>
        public class DotHoveredArgs : EventArgs
        {
            public int DotIndex;
            /// <summary>
            /// Set to "Started" when hovering begins, or "Finished" for the Finished, Interrupted
            /// and Leave hover states.
            /// </summary>
            public string? StateType;
        };

        /// <summary>
        /// SelectedDotChangedHandler Event
        /// </summary>
        public class SelectedDotChangedArgs : EventArgs
        {
            public int NewSelectedDotIndex;
        };

        /// <summary>
        /// Dot and handle sizes are in units and are converted with UnitToPixel wherever pixels are
        /// needed.
        /// </summary>
        private readonly int LEVELDOT_SIZEWIDTH = 2;
        private readonly int LEVELDOT_SIZEHEIGHT = 5;
        private readonly int HANDLE_SIZEWIDTH = 5;
        private readonly int HANDLE_SIZEHEIGHT = 5;
        private ImageBox? gradientBarBG;
        private FrameImageBox? handle;
        private PanGestureDetector? panGestureDetector;
        private TapGestureDetector? tapGestureDetector;
        /// <summary>
        /// Handle X and pointer screen X captured when a pan starts. Later pan updates add the
        /// pointer's travel to the saved handle position.
        /// </summary>
        private int handleSourcePosition;
        private int startScreenPosition;
        /// <summary>
        /// List order is the dot index, and CreateDots names each dot after its list position so
        /// that GetDotIndex can recover the index.
        /// </summary>
        private List<Component> dots = new List<Component>();
        private int currentDotIndex = 0;
        private int selectedDotIndex = -1;
        private Tooltip? tooltip;
        /// <summary>
        /// Created on the first timed ShowTooltip call and reused afterwards.
        /// </summary>
        private Timer? tooltipHideTimer = null;
        private FluxAnimationPlayer? handleMotionPlayer;

        private EventHandler<DotHoveredArgs>? dotHoveredHandler = null;
        private EventHandler<SelectedDotChangedArgs>? selectedDotChangedHandler = null;
        private EventHandler<ValueChangedArgs>? valueChangedHandler = null;

        public LevelSlider()
        {
            Initialize();
        }

        #region - public
        /// <summary>
        /// Returns false without changing anything when already on the first dot.
        /// </summary>
        public bool DecreaseCurrentDot()
        {
            if (CurrentDotIndex > 0)
            {
                CurrentDotIndex--;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false without changing anything when already on the last dot.
        /// </summary>
        public bool IncreaseCurrentDot()
        {
            if (CurrentDotIndex < DotCount - 1)
            {
                CurrentDotIndex++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Confirms the browsed dot. SelectedDotIndex raises SelectedDotChangedEvent only if the
        /// value actually changes.
        /// </summary>
        public void SelectCurrentDot()
        {
            handle?.PlayPressFeedbackAnimation();
            SelectedDotIndex = CurrentDotIndex;
        }
        #endregion

        #region - Properties Event
        /// <summary>
        /// public Event
        /// </summary>
        public event EventHandler<DotHoveredArgs>? DotHoveredEvent
        {
            add
            {
                dotHoveredHandler += value;
            }
            remove
            {
                dotHoveredHandler -= value;
            }
        }

        public event EventHandler<SelectedDotChangedArgs>? SelectedDotChangedEvent
        {
            add
            {
                selectedDotChangedHandler += value;
            }
            remove
            {
                selectedDotChangedHandler -= value;
            }
        }

        public event EventHandler<ValueChangedArgs>? ValueChangedEvent
        {
            add
            {
                valueChangedHandler += value;
            }
            remove
            {
                valueChangedHandler -= value;
            }
        }
        #endregion

        #region - Properties
        public int DotCount
        {
            get
            {
                return dots.Count;
            }
            set
            {
                // Values outside 2 to 10 are only logged and otherwise ignored.
                if (value < 2 || value > 10)
                {
                    FluxLogger.InfoP("[%d1] value is : [%d2]. Min: 2, Max: 10. ", ID, value);
                    return;
                }

                FluxLogger.InfoP("[%d1] value: %d2", ID, value);

                int count = dots.Count;
                if (count == value)
                {
                    return;
                }

                if (value > count)
                {
                    CreateDots(value - count);
                }
                else
                {
                    RemoveDots(count - value);
                    // Shrinking writes the field directly, so no ValueChangedEvent is raised and
                    // the handle is not animated. For example, 6 dots with current index 5 set to
                    // 4 dots leaves current index 3.
                    if (currentDotIndex >= value)
                    {
                        currentDotIndex = value - 1;
                    }
                }

                // New dots are added after the handle, so the handle is raised again to keep it
                // drawn above them.
                this.handle?.RaiseToTop();
            }
        }

        public int CurrentDotIndex
        {
            get
            {
                return currentDotIndex;
            }
            set
            {
                // Out-of-range values are dropped silently.
                if (value >= DotCount)
                {
                    return;
                }
                else
                {
                    FluxLogger.InfoP("[%d1] %d2-->%d3", ID, currentDotIndex, value);
                    if (value != currentDotIndex)
                    {
                        ValueChangedArgs eventArgs = new ValueChangedArgs
                        {
                            CurrentDotIndex = currentDotIndex,
                            NextDotIndex = value
                        };

                        // Handlers run before currentDotIndex changes, so they see the old value
                        // through the property.
                        valueChangedHandler?.Invoke(this, eventArgs);
                        currentDotIndex = value;
                    }

                    // Off-window there is nothing to animate. UpdateLayout later places the handle
                    // directly at currentDotIndex.
                    if (!this.handle!.IsOnWindow)
                    {
                        FluxLogger.InfoP("[%d1] Skip update handle Position", ID);
                        return;
                    }

                    // Runs even when the index is unchanged, which lets a drag release snap the
                    // handle back to the current dot.
                    UpdateHandlePos(value);
                }
            }
        }

        public int SelectedDotIndex
        {
            get
            {
                return selectedDotIndex;
            }
            set
            {
                if (value < 0 || value >= DotCount)
                {
                    FluxLogger.WarnP("[%d1] value: %d2 DotCount: %d3", ID, value, DotCount);
                    return;
                }

                FluxLogger.InfoP("[%d1] %d2 ==> %d3", ID, selectedDotIndex, value);
                if (value == selectedDotIndex)
                {
                    return;
                }

                // Restores the normal color on the previously selected dot, if there is one.
                if (selectedDotIndex >= 0 && selectedDotIndex < DotCount)
                {
                    this.dots[selectedDotIndex].ThemeColor["OverlayColor"].ColorChip = "CC_Basic150";
                }

                SelectedDotChangedArgs eventArgs = new SelectedDotChangedArgs
                {
                    NewSelectedDotIndex = value
                };

                // Handlers run before selectedDotIndex is updated.
                selectedDotChangedHandler?.Invoke(this, eventArgs);
                selectedDotIndex = value;
				this.dots[selectedDotIndex].ThemeColor["OverlayColor"].ColorChip = "CC_Point3100";
            }
        }

        public Tooltip? Tooltip
        {
            get
            {
                return tooltip;
            }
            set
            {
                // Null is ignored, so an assigned tooltip cannot be removed through this setter. A
                // new tooltip is attached to the handle and stays hidden until focus or hover
                // shows it.
                if (value != null)
                {
                    tooltip = value;
                    tooltip.SetColorMode(Tizen.NUI.ColorMode.UseOwnColor);
                    handle?.Add(tooltip);
                    tooltip.Hide();
                }
            }
        }

        public ImageBox GradientBar
        {
            get
            {
                return gradientBarBG!;
            }
        }


        #endregion

        #region -- Overriden Methods --
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                // Existing call to Dispose has already cleaned up safely
                return;
            }
            // Only explicit disposal releases the detectors, animation player, timer, handle, bar
            // and dots. Events are unhooked before each object is destroyed so that no callback
            // reaches a destroyed object.
            if (type == DisposeTypes.Explicit)
            {
                if (panGestureDetector != null)
                {
                    panGestureDetector.Detected -= OnHandlePanGestureDetected;
                    panGestureDetector.Detach(handle);
                    panGestureDetector.Dispose();
                    panGestureDetector = null;
                }

                if (tapGestureDetector != null)
                {
                    tapGestureDetector.Detected -= OnTrackTapped;
                    tapGestureDetector.DetachAll();
                    tapGestureDetector.Dispose();
                    tapGestureDetector = null;
                }

                if (handleMotionPlayer != null)
                {
                    handleMotionPlayer.Finished -= OnHandleMotionPlayerFinished;
                    handleMotionPlayer.Dispose();
                    handleMotionPlayer = null;
                }

                if (tooltipHideTimer != null)
                {
                    tooltipHideTimer.Tick -= OnTooltipHideTimerTick;
                    DestroyUtility.DestroyTimer(ref tooltipHideTimer);
                }
				
                if (handle != null)
                {
                    handle.TouchEvent -= OnHandleTouchEvent;
                    handle.InputEnabler["Touch"] = false;
                    DestroyUtility.DestroyView(ref handle);
                }

                DestroyUtility.DestroyView(ref gradientBarBG);

                // Destroys every dot view before the list reference is dropped.
                RemoveDots(DotCount);
				dots = null!;
				tooltip = null;
            }

            base.Dispose(type);
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();
            // With zero width, the dot spacing and handle position would be meaningless, so layout
            // waits for a real size.
            if (SizeWidth <= 0.0f)
            {
                FluxLogger.InfoP("[%d1] UpdateLayout Skipped !!", ID);
                return;
            }
            UpdateDots();
            // A running handle animation would otherwise overwrite the position set below.
            if (handleMotionPlayer?.State == FluxAnimationPlayer.States.Playing)
            {
                handleMotionPlayer.Stop(FluxAnimationPlayer.EndActions.Cancel);
            }

            Component dot = dots[currentDotIndex];
            // Centers the handle on the dot. Dots are 2 units wide and handles 5, so the handle
            // moves left by half of 3 units from the dot's left edge.
            int x_pos = (int)(dot.PositionX + dot.UnitToPixel((LEVELDOT_SIZEWIDTH - HANDLE_SIZEWIDTH)) / 2);
            this.handle!.PositionX = (float)x_pos;
            // Vertically centers the handle on the track.
            this.handle.PositionY = (this.SizeHeight - this.handle.SizeHeight) / 2;
        }

        public override void OnFocusLost()
        {
            base.OnFocusLost();
            FluxLogger.InfoP("[%d1] ----- OnFocusLost -------", ID);
            handle!.KillFocus();
            handle!.Stop(FrameImageBox.EndActions.Cancel);
            // Plays handle frames 29 to 60, the range also used on touch release. Frames 0 to 29
            // are played on focus and on touch down.
            handle!.SetMinandMaxFrame(29, 60, false);
            handle!.Play();
            HideTooltip();

            // For key input, leaving the control discards the unconfirmed move and returns the
            // handle to the selected level. A negative SelectedDotIndex (nothing selected yet) is
            // skipped.
            if (CursorMgrUtilExtension.Instance.CursorManagerGetLastInputDevice() == CursorMgrUtilExtension.DevClass.Key && SelectedDotIndex >= 0)
            {
                CurrentDotIndex = SelectedDotIndex;
            }
        }

        public override void OnFocusGained()
        {
            base.OnFocusGained();
            FluxLogger.InfoP("[%d1] ++++++ OnFocusGained ++++++", ID);
            handle!.SetFocus();
            handle!.Stop(FrameImageBox.EndActions.Cancel);
            handle!.SetMinandMaxFrame(0, 29, false);
            handle!.Play();
            // Hovering may have moved the tooltip onto a dot, so it is moved back onto the handle.
            handle?.Add(tooltip);
            // Without a timeout the tooltip stays up, and any pending hide timer is stopped.
            ShowTooltip();
        }
        #endregion

        #region -- Internal --
        internal void CreateDots(int count)
        {
            for (int i = 0; i < count; ++i)
            {
                // The Name is the current list count, which equals the index this dot will take
                // when it is appended below.
                ImageBox dot = new ImageBox
                {
                    Name = dots.Count.ToString(),
                    SynchronousLoading = false,
                    ResourceUrl = ResourceUtility.GetCommonResourcePath("i_img_slider_level/" + "i_img_levelslider_dot.svg"),
                    UnitSizeWidth = LEVELDOT_SIZEWIDTH,
                    UnitSizeHeight = LEVELDOT_SIZEHEIGHT,
                    Selected = false,
                };

                dot.ThemeColor["OverlayColor"].ColorChip = "CC_Basic150";
                Add(dot);

                // Widens the touch area to roughly 6 by 6 units: (6-2)/2 = 2 units on each side
                // horizontally and (6-5)/2 = 0.5 units vertically.
                dot.TouchAreaOffset = new Offset(-dot.UnitToPixel((6 - LEVELDOT_SIZEWIDTH) / 2.0f), dot.UnitToPixel((6 - LEVELDOT_SIZEWIDTH) / 2.0f), dot.UnitToPixel((6 - LEVELDOT_SIZEHEIGHT) / 2.0f), -dot.UnitToPixel((6 - LEVELDOT_SIZEHEIGHT) / 2.0f));

                dot.InputEnabler["Touch"] = true;
                dot.InputEnabler["Tap"] = true;
                dot.Execute += OnDotExecute;
                dot.HoverEvent += OnDotHover;
                // Makes the dot receive the Leave hover state, which OnDotHover treats as the end
                // of hovering.
                dot.LeaveRequired = true;
                dots.Add(dot);
            }
        }

        internal void RemoveDots(int count)
        {
            // Removes from the end of the list. Asking for more dots than exist removes them all.
            count = Math.Min(count, dots.Count);
            for (int i = 0; i < count; ++i)
            {
                Component? dot = dots[dots.Count - 1 - i];
                if (dot != null)
                {
                    dot.InputEnabler["Touch"] = false;
                    dot.InputEnabler["Tap"] = false;
                    dot.Execute -= OnDotExecute;
                    dot.HoverEvent -= OnDotHover;
                    DestroyUtility.DestroyView(ref dot);
                }
            }

            // The range is removed after the loop so that the indexing inside the loop works
            // against the original count.
            dots.RemoveRange(dots.Count - count, count);
        }
        #endregion

        #region -- Private --
        private void Initialize()
        {
            ThemeColor[PlaneThemeColor].ColorChip = "CC_Basic120";
            UnitCornerRadius = 2.0f;
            // Extends the track's touch area 2 units above and below its edges.
            TouchAreaOffset = new Offset(0, 0, UnitToPixel(2), -UnitToPixel(2));
            gradientBarBG = new ImageBox()
            {
                ResourceUrl = ResourceUtility.GetCommonResourcePath("i_img_slider_level/" + "i_img_levelslider_bg.webp"),
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            Add(gradientBarBG);

            handle = new FrameImageBox()
            {
                Name = "Handle",
                FolderPath = ResourceUtility.GetCommonResourcePath("i_img_handle_nf"),
                UnitSizeWidth = HANDLE_SIZEWIDTH,
                UnitSizeHeight = HANDLE_SIZEHEIGHT,
            };
            handle.InputEnabler["Touch"] = true;
            handle.TouchAreaOffset = new Offset(-handle.UnitToPixel(0.5f), handle.UnitToPixel(0.5f), handle.UnitToPixel(0.5f), -handle.UnitToPixel(0.5f));
            Add(handle);
            handle.TouchEvent += OnHandleTouchEvent;
            handleMotionPlayer = new FluxAnimationPlayer(MotionTypes.Basic_02);
            handleMotionPlayer.Finished += OnHandleMotionPlayerFinished;
            panGestureDetector = new PanGestureDetector();
            panGestureDetector.Attach(handle);
            panGestureDetector.AddDirection(DirectionHorizontal);
            panGestureDetector.Detected += OnHandlePanGestureDetected;

            tapGestureDetector = new TapGestureDetector();
            // Attached to the whole slider, so a tap anywhere on the track picks the nearest dot
            // by its local X.
            tapGestureDetector.Attach(this);
            tapGestureDetector.Detected += OnTrackTapped;

            // The list starts empty, so this creates 4 dots and raises the handle above them.
            DotCount = 4;
        }

        private void UpdateDots()
        {
            if (dots == null || dots.Count == 0)
            {
                return;
            }

            // dotWidth actually holds the gap between neighboring dots: (width − count × dot
            // width) / (count − 1). For example, 400 px with 4 dots of 16 px gives (400−64)/3 =
            // 112, placing dots at 0, 128, 256 and 384, so the last dot ends at the right edge.
            int dotWidth = (int)(this.SizeWidth - (DotCount * UnitToPixel(LEVELDOT_SIZEWIDTH))) / (DotCount - 1);
            for (int i = 0; i < DotCount; i++)
            {
                Component dot = dots[i];
                dot.PositionX = i * (dot.SizeWidth + dotWidth);
                dot.PositionY = (this.SizeHeight - dot.SizeHeight) / 2;
            }
        }

        private void UpdateHandlePos(int dotIndex)
        {
            if (handleMotionPlayer!.State == FluxAnimationPlayer.States.Playing)
            {
                handleMotionPlayer.Stop(FluxAnimationPlayer.EndActions.Cancel);
            }

            // Clears earlier targets so that only the new PositionX animation is played.
            handleMotionPlayer.Clear();
            Component dot = dots[dotIndex];
            // Uses the same centering offset as UpdateLayout, computed in floating point here.
            int x_pos = (int)(dot.PositionX + UnitToPixel((LEVELDOT_SIZEWIDTH - HANDLE_SIZEWIDTH)) / 2.0f);

            handleMotionPlayer.AnimateTo(handle, "PositionX", x_pos);
            handleMotionPlayer.Play();
        }

        private void OnDotExecute(object? sender, ExecuteEventArgs e)
        {
            // A disabled slider ignores dot execution, taps and drags.
            if (State.CurrentState.Contains("Disabled"))
            {
                return;
            }

            var dot = sender as Component;
            if (dot != null)
            {
                CurrentDotIndex = GetDotIndex(dot);
            }
        }

        private bool OnDotHover(object? sender, global::Tizen.NUI.BaseComponents.View.HoverEventArgs e)
        {
            var view = sender as Component;
            if (view is null)
            {
                return false;
            }

            // Only the first hover point is examined.
            var state = e.Hover.GetState(0);
            switch (state)
            {
                case PointStateType.Started:
                    DotHoveredArgs eventArgs_Started = new DotHoveredArgs
                    {
                        DotIndex = GetDotIndex(view),
                        StateType = "Started"
                    };
                    dotHoveredHandler?.Invoke(this, eventArgs_Started);

                    // Moves the tooltip onto the hovered dot before showing it.
                    view.Add(tooltip);
                    ShowTooltip();
                    break;
                case PointStateType.Finished:
                case PointStateType.Interrupted:
                case PointStateType.Leave:
                    DotHoveredArgs eventArgs_Finished = new DotHoveredArgs
                    {
                        DotIndex = GetDotIndex(view),
                        StateType = "Finished"
                    };

                    dotHoveredHandler?.Invoke(this, eventArgs_Finished);
                    HideTooltip();
                    break;
            }

            // Returns false so that the hover is not consumed.
            return false;
        }

        /// <summary>
        /// Get The DotIndex from the given dot
        /// </summary>
        /// <param name="dot"></param>
        /// <returns>DotIndex</returns>
        private int GetDotIndex(Component dot)
        {
            // A null or unparsable Name maps to the first dot.
            if (dot == null || dot.Name == null)
            {
                return 0;
            }

            int index;
            if (int.TryParse(dot.Name, NumberStyles.Integer, CultureInfo.CurrentCulture, out index))
            {
                return index;
            }
            return 0;
        }

        private int FindCloserDot(int pos)
        {
            int closerIndex = 0;
            int minLength = int.MaxValue;
            for (int i = 0; i < DotCount; i++)
            {
                Component dot = dots[i];
                // Distance from the dot's center to pos. Because the comparison is strict, a tie
                // keeps the lower index. For example, with 16 px dots at 0 and 128, pos 72 is 64
                // px from both centers, and index 0 wins.
                int midPosition = (int)Math.Abs(dot.PositionX + dot.SizeWidth / 2 - pos);
                if (midPosition < minLength)
                {
                    closerIndex = i;
                    minLength = midPosition;
                }
            }
            return closerIndex;
        }

        private void OnHandlePanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            if (State.CurrentState.Contains("Disabled"))
            {
                return;
            }

            // Only a primary-button drag moves the handle.
            if (!GestureDetector.Instance.IsPrimaryMouseButton(e.PanGesture))
            {
                return;
            }

            if (e.PanGesture.State == Gesture.StateType.Started)
            {
                // Cancels any running snap animation so that it does not fight the drag.
                handleMotionPlayer!.Reset(FluxAnimationPlayer.EndActions.Cancel);
                handleSourcePosition = (int)this.handle!.PositionX;
                startScreenPosition = (int)e.PanGesture.ScreenPosition.X;
            }
            else if (e.PanGesture.State == Gesture.StateType.Continuing)
            {
                // Update the position of the handle when moving the handle
                int newX = (int)(handleSourcePosition + e.PanGesture.ScreenPosition.X - startScreenPosition);

                // Keep the center of the handle within the track
                if (newX < -this.handle!.SizeWidth / 2)
                {
                    newX = (int)(-this.handle.SizeWidth / 2);
                }
                else if (newX > this.SizeWidth - (this.handle.SizeWidth / 2))
                {
                    newX = (int)(this.SizeWidth - (this.handle.SizeWidth / 2));
                }

                // Updates the position of the handle
                this.handle.PositionX = newX;

                // The nearest dot is chosen from the handle's center, not its left edge.
                int closerDotIndex = FindCloserDot((int)(this.handle.PositionX + (this.handle.SizeWidth / 2)));
                // Writes the field directly so that the handle follows the pointer freely instead
                // of being animated to each dot, while still raising ValueChangedEvent.
                if (currentDotIndex != closerDotIndex)
                {
                    ValueChangedArgs eventArgs = new ValueChangedArgs
                    {
                        CurrentDotIndex = currentDotIndex,
                        NextDotIndex = closerDotIndex
                    };
                    valueChangedHandler?.Invoke(this, eventArgs);
                    currentDotIndex = closerDotIndex;
                }
            }
            else if (e.PanGesture.State == Gesture.StateType.Finished)
            {
                // On release, the handle animates back onto the dot nearest to where it was
                // dropped.
                UpdateHandlePos(CurrentDotIndex);
            }
        }

        private void OnTrackTapped(object source, TapGestureDetector.DetectedEventArgs e)
        {
            if (State.CurrentState.Contains("Disabled"))
            {
                return;
            }

            // The tap's LocalPoint is relative to the slider, which matches the dots' PositionX
            // coordinates.
            CurrentDotIndex = FindCloserDot((int)e.TapGesture.LocalPoint.X);
        }

        private bool OnHandleTouchEvent(object? source, global::Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            // Touches from other buttons are consumed without effect. The method always returns
            // true, so every handle touch is consumed.
            if (e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                return true;
            }

            if (e.Touch.GetState(0) == Tizen.NUI.PointStateType.Down)
            {
                FluxLogger.InfoP("[%d1] Handle Touch Down !!", ID);
                handle!.Stop(FrameImageBox.EndActions.Cancel);
                handle!.SetMinandMaxFrame(0, 29, false);
                handle!.Play();
            }
            else if (e.Touch.GetState(0) == Tizen.NUI.PointStateType.Up)
            {
                FluxLogger.InfoP("[%d1] Handle Touch Up !!", ID);
                handle!.Stop(FrameImageBox.EndActions.Cancel);
                handle!.SetMinandMaxFrame(29, 60, false);
                handle!.Play();
                // Touch release confirms the browsed dot as the selection, after the pan has moved
                // currentDotIndex.
                SelectedDotIndex = CurrentDotIndex;
            }
            return true;
        }

        /// <summary>
        /// A millisecond value of 0 or less shows the tooltip indefinitely and stops any pending
        /// hide. A positive value starts a hide timer whose interval is fixed when the timer is
        /// first created; later calls reuse it.
        /// </summary>
        private void ShowTooltip(int millisecond = -1)
        {
            tooltip?.ShowWithAppearAnimation();
            if (millisecond > 0)
            {
                if (tooltipHideTimer == null)
                {
                    tooltipHideTimer = new Tizen.NUI.Timer((uint)millisecond);
                    tooltipHideTimer.Tick += OnTooltipHideTimerTick;
                }
                tooltipHideTimer.Start();
            }
            else
            {
                tooltipHideTimer?.Stop();
            }
        }

        private void HideTooltip()
        {
            // The timer is stopped first so that a pending tick cannot hide the tooltip again
            // later.
            tooltipHideTimer?.Stop();
            tooltip?.HideWithDisappearAnimation();
        }

        private bool OnTooltipHideTimerTick(object source, EventArgs e)
        {
            if (tooltip != null)
            {
                tooltip.HideWithDisappearAnimation();
            }

            return false; // Return false to stop the timer
        }

        private void OnHandleMotionPlayerFinished(object? sender, EventArgs e)
        {
            // When focus effects are enabled, finishing a handle move does not bring up the timed
            // tooltip.
            if (InputDeviceManager.Instance.FocusEffectEnabled)
            {
                return;
            }

            if (tooltip == null)
            {
                return;
            }

            // Moves the tooltip back onto the handle, since hovering may have moved it onto a dot,
            // and hides it again after 2000 ms.
            handle!.Add(tooltip);
            ShowTooltip(2000);
        }
        #endregion
    };

}
