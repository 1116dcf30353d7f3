/*
 * Shows a popup with one horizontal spin control for choosing West or East, and writes the chosen
 * direction to a DataProvider item named by menuId. Create builds the layouts, caches the spin's
 * two arrow images and subscribes the key, touch and screen-scale handlers; Dispose undoes all of
 * this, so Create must run first. Key presses and arrow taps both go to OnAerialPositionBtnDown
 * and OnAerialPositionBtnUp. These read the moving mode from Vconf on each call. In step mode the
 * direction is written when the key is released. In any other mode it is written when the key is
 * pressed, and "2" is written on release. spinDirection and PrimaryTouchDownTime are shared by all
 * handlers.
 */
using System;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.NUI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.System.Avoc;
using System.Collections.Generic;

using Tizen.TV.ContextAware;

namespace Tizen.TV.App.Menu
{
    class SpinAerialPosition : SubPopup
    {
        /// <summary>
        /// Indices for the two arrows; their integer values are the strings written to the
        /// DataProvider item. E_IN_MAX (2) is written as the stop value.
        /// </summary>
        enum direction_button_index
        {
            E_IN_WEST = 0,
            E_IN_EAST = 1,
            E_IN_MAX,
        }

        /// <summary>
        /// Compared with the Vconf moving-mode value; only 1 selects step handling, and any other
        /// value, including -1, takes the continuous path.
        /// </summary>
        enum usermode_movingmode
        {
            USERMODE_MOVINGMODE_CONTINUOUS = 0,
            USERMODE_MOVINGMODE_STEP = 1,
        }

        private Layout rootLayout;

        private Layout spinLiner;

        /// <summary>
        /// Create replaces this instance, so only the one built there is wired to events and
        /// disposed.
        /// </summary>
        private SpinControlH spincontrol = new SpinControlH("C_SpinControlH_01");

        /// <summary>
        /// Set on every primary or secondary touch-down (and on arrow presses), then compared on
        /// touch-up against GUIConfig.longPressedTime to tell a short tap from a long press.
        /// </summary>
        private uint PrimaryTouchDownTime = 0;
        /// <summary>
        /// Sizes in layout units; the spin strip is three units wider than the control, and
        /// UpdateSpinOffset converts both values to pixels.
        /// </summary>
        private readonly int unitSpinWidth = 28;
        private readonly int unitSpinHeight = 9;
        FrameImageBox leftArrowBox;
        FrameImageBox rightArrowBox;
        private string menuId;
        /// <summary>
        /// Only ever set to West or East; it drives the arrow colours, the voice guide and the
        /// value sent when Return is pressed.
        /// </summary>
        private direction_button_index spinDirection;


        public Action<string, bool> OnClick { get; set; }
        public SpinAerialPosition(ComponentWrapper parent) : base(parent)
        {

        }

        /// <summary>
        /// Registers itself as the current sub-popup first, then attaches rootLayout to the parent
        /// before the spin is added, so the layout tree exists when UpdateLayout runs from the
        /// inner views outward.
        /// </summary>
        public void Create(string menuID)
        {
            CurrentState.CurrentSubPopup = this;
            menuId = menuID;
            spinDirection = direction_button_index.E_IN_WEST;

            rootLayout = new Layout(LayoutTypes.LayoutFrame)
            {
                UnitSizeHeight = 15,
                UnitSizeWidth = parent.UnitSizeWidth,
                UnitCornerRadius = 4.0f,
            };
            rootLayout.LayoutParam.Align = Aligns.Middle;
            parent.Attach(rootLayout);

            spinLiner = new Layout(LayoutTypes.LayoutLinear)
            {
                UnitSize = new UnitSize(unitSpinWidth + 3, 15),
                UnitCornerRadius = 4.0f,
            };
            spinLiner.LayoutParam.ItemGap = 0;
            spinLiner.LayoutParam.Align = Aligns.MiddleCenter;
            spinLiner.ThemeBackgroundColorChip = "CC_BG14100";  //Use for [Window Touch Lock]
            spinLiner.TouchEvent += OnSpinLinerTouchEvent;
            rootLayout.Add(spinLiner);

            spincontrol = new SpinControlH("C_SpinControlH_01")
            {
                Name = menuID,
                Focusable = true,
                UnitSize = new UnitSize(unitSpinWidth, unitSpinHeight),
                TextStringList = new List<string> { CommonUtil.GetTranslation("SID_WEST_ABBR_6") + "  " + CommonUtil.GetTranslation("SID_EAST_ABBR_6") },
            };

            // The arrow images come from the spin's template elements "IndicatorL" and
            // "IndicatorR"; the touch handler tells the two arrows apart by comparing against
            // these references.
            if (spincontrol.GetElement("IndicatorL") is FrameImageBox leftArrow)
            {
                leftArrowBox = leftArrow;
            }

            if (spincontrol.GetElement("IndicatorR") is FrameImageBox rightArrow)
            {
                rightArrowBox = rightArrow;
            }

            spinLiner.Add(spincontrol);
            spinLiner.UpdateLayout();
            // Speaks the starting direction, which is West because of the assignment above.
            ReadVoiceGuide();
            spincontrol.KeyEvent += OnSpinKeyEvent;
            spincontrol.TouchEvent += OnSpinTouchEvent;

            leftArrowBox.TouchEvent += OnSpinTouchEvent;
            rightArrowBox.TouchEvent += OnSpinTouchEvent;

            //touch area with scale factor w.r.t. avoc
            UpdateSpinOffset();


            // Keeps the enlarged touch area in step with screen-scale changes; Dispose
            // unsubscribes it.
            Avocd.screenScaleChanged += OnAvocdOnScreenScaleChanged;

            spincontrol.UpdateLayout();
            rootLayout.UpdateLayout();
            parent.UpdateLayout();

            // Number keys stay grabbed while the popup is open; Dispose releases them.
            CurrentState.GrabKey(GrabKeyTypes.Number);
        }

        public void SetFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(spincontrol);
        }

        /// <summary>
        /// Unsubscribes every handler before disposing the views, so no event can reach a disposed
        /// control; the children are disposed before their layouts.
        /// </summary>
        public override void Dispose()

        {

            FSLogger.InfoC("Dispose");

            CurrentState.UnGrabKey(GrabKeyTypes.Number);
            spinLiner.TouchEvent -= OnSpinLinerTouchEvent;
            Avocd.screenScaleChanged -= OnAvocdOnScreenScaleChanged;

            spincontrol.KeyEvent -= OnSpinKeyEvent;
            spincontrol.TouchEvent -= OnSpinTouchEvent;
            leftArrowBox.TouchEvent -= OnSpinTouchEvent;
            rightArrowBox.TouchEvent -= OnSpinTouchEvent;

            EraseUtil.DisposeAndEraseComponent(ref spincontrol);
            EraseUtil.DisposeAndEraseLayout(ref spinLiner);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);
            base.Dispose();
        }

        /// <summary>
        /// Example: at scale 80, scaleFactor = (1 - 0.8) / 2 = 0.1, so a spin 280 px wide gets a 28
        /// px horizontal offset. At scale 100 the offset is 0. Above 100 the factor turns negative
        /// and the signs flip. Each offset is applied with opposite signs to the two sides of its
        /// axis.
        /// </summary>
        private void UpdateSpinOffset()
        {
            Avocd.AvocGetScale(out int screenScale);

            FSLogger.InfoC("Screen Scale: %d1", screenScale);

            int spinControlWidth = DisplayMetrics.Instance.UnitToPixel(unitSpinWidth);
            int spinControlHeight = DisplayMetrics.Instance.UnitToPixel(unitSpinHeight);

            float scaleFactor = (1 - (screenScale / 100f)) / 2.0f;
            int spinWidthOffset = (int)(spinControlWidth * scaleFactor);
            int spinHeightOffset = (int)(spinControlHeight * scaleFactor);

            spincontrol.TouchAreaOffset = new Offset(-spinWidthOffset, spinWidthOffset, spinHeightOffset, -spinHeightOffset);
        }

        private void OnAvocdOnScreenScaleChanged(object sender, AvocScreenScaleChangedEventArgs e)
        {
            UpdateSpinOffset();
        }

        /// <summary>
        /// Handles key-down. Back hides the popup. Return acts as the arrow for the current
        /// direction. Left and Right are consumed in every mode, but they change the direction only
        /// in continuous mode. Other keys return false so they pass through.
        /// </summary>
        private bool OnAerialPositionBtnDown(string keyName)
        {

            FSLogger.InfoC("keyName " + keyName);
            if (keyName == "XF86Back")
            {
                FSLogger.InfoC("OnHide");
                OnHide();
                return true;
            }

            if (keyName == "Return")
                keyName = spinDirection == direction_button_index.E_IN_WEST ? "Left" : "Right"; 
            
            int nMovingMode = -1;
            // Read on every press, so a change to the moving-mode setting takes effect without
            // reopening the popup.
            Vconf.GetInt(
                "db/menu/broadcasting/channel-settings/satellite-system/user-mode/moving-mode",
                out nMovingMode
            );
            FSLogger.InfoC($"nMovingMode {nMovingMode}");

            if (nMovingMode == (int)usermode_movingmode.USERMODE_MOVINGMODE_STEP)
            {
                FSLogger.InfoC("In Step Mode ,the value will be handled in Key Up Call Back");

                //On Motor positioning message received,In UpAndDown motor status changed message occurs.so do not set MotorRotationStatehere. . 																																						
                return true;
            }


            if (keyName == "Left")
            {
                AudioFeedbackUtil.PlaySoundForNavigation();

                spinDirection = direction_button_index.E_IN_WEST;
                SetSpinArrowBoxColor();

                // In continuous mode the direction value ("0" for West) is written on key-down,
                // and the matching key-up writes "2".
                DataProvider.GetInstance().SetItemValue(menuId, Convert.ToString((int)spinDirection), false);
                return true;
            }

            if (keyName == "Right")
            {
                AudioFeedbackUtil.PlaySoundForNavigation();
                spinDirection = direction_button_index.E_IN_EAST;
                SetSpinArrowBoxColor();

                DataProvider.GetInstance().SetItemValue(menuId, Convert.ToString((int)spinDirection), false);
                return true;
            }


            return false;
        }


        /// <summary>
        /// Handles key-up. In step mode the direction is committed here. In continuous mode every
        /// release except Back writes the stop value.
        /// </summary>
        private bool OnAerialPositionBtnUp(string keyName)
        {
            FSLogger.InfoC("keyName " + keyName);
            // Back is consumed on release too; the popup was already hidden on key-down.
            if (keyName == "XF86Back")
            {
                return true;
            }

            if (keyName == "Return")
                keyName = spinDirection == direction_button_index.E_IN_WEST ? "Left" : "Right";

            int nMovingMode = -1;
            Vconf.GetInt(
                "db/menu/broadcasting/channel-settings/satellite-system/user-mode/moving-mode",
                out nMovingMode
            );
            FSLogger.InfoC($"nMovingMode {nMovingMode}");

            // In step mode Left writes "0" and Right writes "1", then the new direction is
            // announced. Any other key falls through to return false.
            if (nMovingMode == (int)usermode_movingmode.USERMODE_MOVINGMODE_STEP)
            {
                switch (keyName)
                {
                    case "Left":
                        //On Motor positioning message received,In UpAndDown motor status changed message occurs.so do not set MotorRotationStatehere. . 	
                        spinDirection = direction_button_index.E_IN_WEST;
                        SetSpinArrowBoxColor();

                        DataProvider.GetInstance().SetItemValue(menuId, Convert.ToString((int)spinDirection), false);
                        ReadVoiceGuide();
                        return true;

                    case "Right":
                        spinDirection = direction_button_index.E_IN_EAST;
                        SetSpinArrowBoxColor();
                        DataProvider.GetInstance().SetItemValue(menuId, Convert.ToString((int)spinDirection), false);
                        ReadVoiceGuide();
                        return true;

                    default:
                        break;
                }

            }
            else
            {
                // Reached by any released key except Back, including Left, Right and digits.
                // spinDirection is left unchanged, so the colours and voice guide repeat the last
                // direction.
                DataProvider.GetInstance().SetItemValue(menuId, Convert.ToString((int)direction_button_index.E_IN_MAX), false); // send stop by giving value 2
                SetSpinArrowBoxColor();
                ReadVoiceGuide();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only events from a SpinControlH are handled; states other than Down and Up return false.
        /// </summary>
        private bool OnSpinKeyEvent(object source, View.KeyEventArgs e)
        {
            if (source is SpinControlH)
            {
                FSLogger.InfoC($"{e.Key.State}");
                if (e.Key.State == Key.StateType.Down)
                {
                    FSLogger.InfoC(e.Key.KeyPressedName ?? "");
                    return OnAerialPositionBtnDown(e.Key.KeyPressedName);
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    FSLogger.InfoC(e.Key.KeyPressedName ?? "");
                    return OnAerialPositionBtnUp(e.Key.KeyPressedName);
                }
            }
            return false;
        }

        /// <summary>
        /// On an arrow, a primary press and release go to the same down/up handlers as the Left and
        /// Right keys. On the spin body, a primary or secondary release within longPressedTime of
        /// the press is consumed and nothing else happens.
        /// </summary>
        private bool OnSpinTouchEvent(object source, View.TouchEventArgs e)
        {
            FSLogger.InfoC($"GetMouseButton {e.Touch.GetMouseButton(0)} , GetState {e.Touch.GetState(0)}");
            var v = source as FrameImageBox;
            if (v != null)
            {
                FSLogger.InfoC("source is arrowbox");
                //For arrow box
                if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
                {
                    //Left or Right
                    if (e.Touch.GetState(0) == PointStateType.Down)
                    {
                        PrimaryTouchDownTime = e.Touch.GetTime();
                        if (v == leftArrowBox)
                            return OnAerialPositionBtnDown("Left");
                        else if (v == rightArrowBox)
                            return OnAerialPositionBtnDown("Right");
                    }
                    else if (e.Touch.GetState(0) == PointStateType.Up)
                    {
                        //Left or Right
                        if (v == leftArrowBox)
                            return OnAerialPositionBtnUp("Left");
                        else if (v == rightArrowBox)
                            return OnAerialPositionBtnUp("Right");

                        if (e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                        {
                            //Packet to avoid second click event occur on value item
                            return true;
                        }
                    }
                    // Non-primary buttons on an arrow are not consumed.
                    return false;
                }

            }
            else if (source is SpinControlH)
            {

                FSLogger.InfoC("source is spin");
                //For Spin
                if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
                {
                    if (e.Touch.GetState(0) == PointStateType.Down)
                    {
                        PrimaryTouchDownTime = e.Touch.GetTime();
                    }
                    else if (e.Touch.GetState(0) == PointStateType.Up)
                    {
                        if (e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                        {
                            //Packet to avoid second click event occur on value item
                            return true;
                        }
                    }
                }
                else if (e.Touch.GetMouseButton(0) == MouseButton.Secondary)
                {
                    if (e.Touch.GetState(0) == PointStateType.Down)
                    {
                        PrimaryTouchDownTime = e.Touch.GetTime();
                    }
                    else if (e.Touch.GetState(0) == PointStateType.Up)
                    {
                        if (e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                        {
                            //Packet to avoid second click event occur on value item
                            return true;
                        }
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// A short primary tap on the base component hides the popup. A press held for
        /// longPressedTime or longer returns false and leaves it open.
        /// </summary>
        protected override bool OnComponentTouchEvent(object source, View.TouchEventArgs e)
        {
            FSLogger.Info("spin component touch");
            //For Spin
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up)
                {
                    if (e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                    {
                        //Packet to avoid second click event occur on value item
                        OnHide?.Invoke();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The selected direction's arrow gets CC_Point4100 and the other gets CC_Basic2100, so
        /// exactly one arrow is highlighted.
        /// </summary>
        private void SetSpinArrowBoxColor()
        {
            FSLogger.InfoC($"spinDirection {spinDirection}");

            if (spinDirection == direction_button_index.E_IN_EAST)
            {
                leftArrowBox.ThemeOverlayColorChip = "CC_Basic2100";
                rightArrowBox.ThemeOverlayColorChip = "CC_Point4100";
            }
            else
            {
                leftArrowBox.ThemeOverlayColorChip = "CC_Point4100";
                rightArrowBox.ThemeOverlayColorChip = "CC_Basic2100";
            }
        }


        /// <summary>
        /// Consumes every touch on the spin strip, so touches on its background never reach the
        /// views beneath it.
        /// </summary>
        private bool OnSpinLinerTouchEvent(object source, View.TouchEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Identifier that the base popup logic receives for this sub-popup type.
        /// </summary>
        public override string GetSubType()
        {
            return "SpinAerialPosition";
        }
        /// <summary>
        /// spinDirection only holds West or East, so the spoken text is always one translated label
        /// followed by ", ".
        /// </summary>
        private void ReadVoiceGuide()
        {
            string voiceGuide = "";
            if (spinDirection == direction_button_index.E_IN_WEST)
                voiceGuide += CommonUtil.GetTranslation("SID_WEST_ABBR_6");
            else if (spinDirection == direction_button_index.E_IN_EAST)
                voiceGuide += CommonUtil.GetTranslation("SID_EAST_ABBR_6");
            voiceGuide += ", ";
            TTSWrapper.Instance.Play(voiceGuide);
        }
    }
}
