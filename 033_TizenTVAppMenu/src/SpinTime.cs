/*
 * Shows a time picker as a sub-popup: a row of vertical spinners for hour and minute, plus an
 * AM/PM spinner after them (HMAP) or before them (APHM), with ":" separators between spinners.
 * Create must run first, because it allocates the spinner arrays, builds the layouts on the
 * parent, sets ranges and values, subscribes handlers and grabs number keys; Dispose undoes these
 * steps in reverse. Spinner changes update the newHour, newMinute and newAP fields, and SetTime
 * reports them through OnHMClick or OnClick. SetTime runs on Return or a short tap on the last
 * spinner, on a short click on the component, or when the parent list starts scrolling.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using View = Tizen.NUI.BaseComponents.View;
namespace Tizen.TV.App.Menu
{
    internal class SpinTime : SubPopup
    {
        /// <summary>
        /// These names identify each spinner: the value, focus, key and touch handlers and
        /// FindIndex all compare spin.Name against them, so the three strings must stay distinct.
        /// </summary>
        readonly string hourName = "Hour"; // not translated
        readonly string minuteName = "Minute"; // not translated
        readonly string apName = "AP"; // not translated

        /// <summary>
        /// Filled by InitValueList with the AM text at index 0 and the PM text at index 1; the AP
        /// spinner's value (0..1) is used directly as an index into it.
        /// </summary>
        private List<string> APList = null;
        private int maxMinute = 59;
        private int maxAP = 1;

        /// <summary>
        /// Called by SetTime for the 12-hour layouts; SetTime passes isChanged as true and does not
        /// check for null, so the caller must set this before any commit can happen.
        /// </summary>
        public Action<int /*new Hour*/,
            int /*new Minute*/,
            int /*new AP*/,
            bool /*isChanged*/> OnClick { get; set; }

        /// <summary>
        /// Called by SetTime for the 24-hour HM layout, with the same contract as OnClick.
        /// </summary>
        public Action<int /*new Hour*/,
            int /*new Minute*/,
            bool /*isChanged*/> OnHMClick { get; set; }

        private Layout rootLayout;
        private Layout spinLiner;
        /// <summary>
        /// Holds 2 or 3 spinners, allocated in Create, in the visual order given by spinType; an
        /// index here is a spinner position and does not count the delimiters.
        /// </summary>
        private global::Tizen.TV.FLUX.Component.SpinControlV[] SpinArray;
        private SettingTextBox[] DelimiterArray;
        /// <summary>
        /// Time of the last primary-button press, shared by OnSpinTouchEvent and
        /// OnComponentTouchEvent to tell a short click from a long press.
        /// </summary>
        private uint PrimaryTouchDownTime;

        private int minHour;
        private int maxHour;
        private int minMinute;
        /// <summary>
        /// minMinute and minAP are never assigned, so they stay 0; with maxMinute 59 and maxAP 1
        /// the ranges are 0..59 and 0..1.
        /// </summary>
        private int minAP;

        /// <summary>
        /// Edited values, updated by OnSpinValueChanged and reported by SetTime; the old* fields
        /// keep the values from Create.
        /// </summary>
        private int newAP;
        private int newHour;
        private int newMinute;

        private int oldAP;
        private int oldHour;
        private int oldMinute;

        private SpinTimeType spinType;

        /// <summary>
        /// Row width in units. For three spinners, 3×12 for the spinners plus 2×3 for the
        /// delimiters plus 3 of left padding is 45 of 48; for two spinners it is 24+3+3 = 30 of 33.
        /// </summary>
        private int spinLinerWidth;

        public SpinTime(ComponentWrapper parent)
            : base(parent)
        {
        }

        /// <summary>
        /// AmPm is the starting AP index (0 AM, 1 PM). Both branches take date.Hour and date.Minute
        /// unchanged; only the hour range and the array sizes differ.
        /// </summary>
        public void Create(DateTime date, SpinTimeType spinType, int AmPm)
        {
            // Records this popup as the active sub-popup before any layout is built.
            CurrentState.CurrentSubPopup = this;
            this.spinType = spinType;

            if (spinType == SpinTimeType.HMAP || spinType == SpinTimeType.APHM)
            {
                minHour = 1;
                maxHour = 12;
                oldAP = AmPm;
                oldHour = date.Hour;
                oldMinute = date.Minute;

                newAP = oldAP;
                newHour = oldHour;
                newMinute = oldMinute;

                SpinArray = new global::Tizen.TV.FLUX.Component.SpinControlV[3];
                DelimiterArray = new SettingTextBox[2];
                spinLinerWidth = 48;
            }
            else
            {
                minHour = 0;
                maxHour = 23;
                oldHour = date.Hour;
                oldMinute = date.Minute;

                newHour = oldHour;
                newMinute = oldMinute;

                SpinArray = new global::Tizen.TV.FLUX.Component.SpinControlV[2];
                DelimiterArray = new SettingTextBox[1];
                spinLinerWidth = 33;
            }

            // The parent is cast to FluxView for its width and to ComponentBase to attach, so it
            // must be both.
            rootLayout = new Layout(LayoutTypes.Vertical)
            {
                UnitSizeHeight = 15,
                UnitSizeWidth = ((FluxView)parent).UnitSizeWidth,
                UnitCornerRadius = 4f,
            };
            rootLayout.LayoutParam.Align = Aligns.HorizontalCenter | Aligns.VerticalCenter;
            ((ComponentBase)parent).Attach(rootLayout);

            spinLiner = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(spinLinerWidth, 15),
                UnitCornerRadius = 4f,
            };
            spinLiner.LayoutParam.ItemGap = 0;
            spinLiner.LayoutParam.Padding.Left = 3;
            spinLiner.LayoutParam.Align = Aligns.HorizontalCenter;
            spinLiner.ThemeBackgroundColorChip = "CC_BG14100";

            // OnSpinLinerTouchEvent always returns true, so touches on the row, including the gaps
            // between spinners, are consumed there and not passed on to parent views.
            spinLiner.TouchEvent += OnSpinLinerTouchEvent;

            rootLayout.Add(spinLiner);

            for (int index = 0; index < SpinArray.Length; index++)
            {
                SpinArray[index] = new global::Tizen.TV.FLUX.Component.SpinControlV("C_SpinControlV_01")
                {
                    Focusable = true,
                    UnitSize = new UnitSize(12, 9),
                    TextFormat = "D2",
                    CurrentValuePropertyMap = FontUtil.GetFontPropertyMap(FontUtil.FontType.SpinTimeTextTile),
                    LoopingEnabled = true,
                };

                // Text enlargement is turned off on two inner text elements of each spinner; the
                // null checks skip any element the template does not provide.
                TextBox CurrentValueText = SpinArray[index].GetElement("1-2-1-1") as TextBox;
                if (CurrentValueText != null)
                {
                    CurrentValueText.TextEnlargeEnabled = false;
                }

                TextBox NextValueText = SpinArray[index].GetElement("1-2-1-2") as TextBox;
                if (NextValueText != null)
                {
                    NextValueText.TextEnlargeEnabled = false;
                }

                // Only spinners are added here; the delimiters are inserted between them in the
                // next loop.
                spinLiner.Add(SpinArray[index]);
            }

            for (int index = 0; index < DelimiterArray.Length; index++)
            {
                DelimiterArray[index] = new SettingTextBox("C_TextBoxSingleLine_01")
                {
                    Focusable = false,
                    UnitSize = new UnitSize(3, 9),
                    Text = ":",
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                };

                // Inserting at 2×index+1 places each ":" after the spinner at the same index:
                // [S0,S1,S2] becomes [S0,:,S1,S2] at index 0, then [S0,:,S1,:,S2] at index 1.
                spinLiner.Insert((2 * index) + 1, DelimiterArray[index]);
            }

            // Must come before InitSpinValue, which assigns APList to the AP spinner's
            // TextStringList; otherwise that spinner would get null.
            InitValueList();
            InitSpinValue(spinType);

            // Handlers are subscribed only after InitSpinValue, so setting the starting values
            // cannot reach OnSpinValueChanged and trigger speech even if it raises the event.
            for(int index = 0; index < SpinArray.Length; index++)
            {
                SpinArray[index].ValueChangedEvent += OnSpinValueChanged;
                SpinArray[index].KeyEvent += OnSpinKeyEvent;
                SpinArray[index].TouchEvent += OnSpinTouchEvent;
                SpinArray[index].FocusGained += OnSpinFocusGained;
            }

            spinLiner.UpdateLayout();
            rootLayout.UpdateLayout();
            ((ComponentBase)parent).UpdateLayout();

            // Number keys stay grabbed while the popup is open; Dispose releases them.
            CurrentState.GrabKey.Invoke(GrabKeyTypes.Number);
        }

        public void SetFocus()
        {
            // Focuses the first spinner, which is AP in the APHM layout and hour in the others;
            // Create must have run.
            FocusManager.Instance.SetCurrentFocusView(SpinArray[0]);
        }

        /// <summary>
        /// Releases in the reverse order of Create: ungrab keys, unsubscribe handlers, dispose
        /// spinners and delimiters, then the inner and outer layouts, then the base.
        /// </summary>
        public override void Dispose()
        {
            FSLogger.Info("Dispose");

            CurrentState.UnGrabKey.Invoke(GrabKeyTypes.Number);

            spinLiner.TouchEvent -= OnSpinLinerTouchEvent;

            for (int index = 0; index < SpinArray.Length; index++)
            {
                SpinArray[index].ValueChangedEvent -= OnSpinValueChanged;
                SpinArray[index].KeyEvent -= OnSpinKeyEvent;
                SpinArray[index].TouchEvent -= OnSpinTouchEvent;
                SpinArray[index].FocusGained -= OnSpinFocusGained;

                EraseUtil.DisposeAndEraseComponent(ref SpinArray[index]);
            }
            Array.Clear(SpinArray, 0, SpinArray.Length);

            // The lambda receives a local copy, so the ref call cannot null the array slot;
            // Array.Clear on the next line empties the slots instead.
            Array.ForEach(DelimiterArray, x => EraseUtil.DisposeAndEraseComponent(ref x) );
            Array.Clear(DelimiterArray, 0, DelimiterArray.Length);

            EraseUtil.DisposeAndEraseLayout(ref spinLiner);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);

            base.Dispose();
        }

        /// <summary>
        /// Sets each position's name, range and starting value for the chosen layout. Hour and
        /// minute spinners accept typed digits through AutoProcessNumberKeyEnabled; the AP spinner
        /// does not and shows APList text instead of a number.
        /// </summary>
        private void InitSpinValue(SpinTimeType spinType)
        {
            switch (spinType)
            {
                case SpinTimeType.HM:
                    SpinArray[0].Name = hourName;
                    SpinArray[0].MinValue = minHour;
                    SpinArray[0].MaxValue = maxHour;
                    SpinArray[0].CurrentValue = newHour;
                    SpinArray[0].AutoProcessNumberKeyEnabled = true;

                    SpinArray[1].Name = minuteName;
                    SpinArray[1].MinValue = minMinute;
                    SpinArray[1].MaxValue = maxMinute;
                    SpinArray[1].CurrentValue = newMinute;
                    SpinArray[1].AutoProcessNumberKeyEnabled = true;
                    break;
                case SpinTimeType.HMAP:
                    SpinArray[0].Name = hourName;
                    SpinArray[0].MinValue = minHour;
                    SpinArray[0].MaxValue = maxHour;
                    SpinArray[0].CurrentValue = newHour;
                    SpinArray[0].AutoProcessNumberKeyEnabled = true;

                    SpinArray[1].Name = minuteName;
                    SpinArray[1].MinValue = minMinute;
                    SpinArray[1].MaxValue = maxMinute;
                    SpinArray[1].CurrentValue = newMinute;
                    SpinArray[1].AutoProcessNumberKeyEnabled = true;

                    SpinArray[2].Name = apName;
                    SpinArray[2].MinValue = minAP;
                    SpinArray[2].MaxValue = maxAP;
                    SpinArray[2].CurrentValue = newAP;
                    SpinArray[2].TextStringList = APList;
                    break;
                case SpinTimeType.APHM:
                    SpinArray[0].Name = apName;
                    SpinArray[0].MinValue = minAP;
                    SpinArray[0].MaxValue = maxAP;
                    SpinArray[0].CurrentValue = newAP;
                    SpinArray[0].TextStringList = APList;

                    SpinArray[1].Name = hourName;
                    SpinArray[1].MinValue = minHour;
                    SpinArray[1].MaxValue = maxHour;
                    SpinArray[1].CurrentValue = newHour;
                    SpinArray[1].AutoProcessNumberKeyEnabled = true;

                    SpinArray[2].Name = minuteName;
                    SpinArray[2].MinValue = minMinute;
                    SpinArray[2].MaxValue = maxMinute;
                    SpinArray[2].CurrentValue = newMinute;
                    SpinArray[2].AutoProcessNumberKeyEnabled = true;

                    break;
            }
        }

        /// <summary>
        /// Finds the changed field by the sender's Name, stores the value and speaks it; for AP it
        /// speaks the list text, so value 1 is read as the PM string.
        /// </summary>
        private void OnSpinValueChanged(object sender, SpinControlBase.ValueChangedArgs e)
        {
            FSLogger.Info($"OnSpinValueChanged {e.CurrentValue}");

            if (sender is SpinControlV spin)
            {
                if (spin.Name == hourName)
                {
                    newHour = e.CurrentValue;
                    TTSWrapper.Instance.Play(newHour.ToString());
                }
                else if (spin.Name == minuteName)
                {
                    newMinute = e.CurrentValue;
                    TTSWrapper.Instance.Play(newMinute.ToString());
                }
                else if (spin.Name == apName)
                {
                    newAP = e.CurrentValue;
                    TTSWrapper.Instance.Play(APList[newAP].ToString());
                }
            }
        }

        /// <summary>
        /// Builds the spoken focus prompt: label, item count, then current value. The count is
        /// MaxValue − MinValue + 1, so hour gives 12−1+1 = 12 in 12-hour layouts and 23−0+1 = 24 in
        /// HM, minute gives 60, and AP uses APList.Count = 2.
        /// </summary>
        private void OnSpinFocusGained(object sender, EventArgs e)
        {
            FSLogger.Info($"OnSpinFocusGained");

            if (sender is SpinControlV spin)
            {
                string speakStr = string.Empty;

                if (spin.Name == hourName)
                {
                    speakStr += CommonUtil.GetTranslation("COM_TV_SID_HOUR"); // 12, HOUR.
                    speakStr += ", ";
                    speakStr += CommonUtil.GetTotalNumberStr(spin.MaxValue - spin.MinValue + 1);
                    speakStr += spin.CurrentValue.ToString();
                }
                else if (spin.Name == minuteName)
                {
                    speakStr += CommonUtil.GetTranslation("COM_SID_MINUTE"); // 12, MINUTE.
                    speakStr += ", ";
                    speakStr += CommonUtil.GetTotalNumberStr(spin.MaxValue - spin.MinValue + 1);
                    speakStr += spin.CurrentValue.ToString();
                }
                else if (spin.Name == apName)
                {
                    speakStr += CommonUtil.GetTranslation("COM_SID_AM_PM"); // 2, AM/PM.
                    speakStr += ", ";
                    speakStr += CommonUtil.GetTotalNumberStr(APList.Count);
                    speakStr += APList[spin.CurrentValue].ToString();
                }

                speakStr += ", ";

                TTSWrapper.Instance.Play(speakStr);
            }
        }

        /// <summary>
        /// Returning true consumes the key. Back closes the popup through OnHide without calling
        /// SetTime, so edits are not reported. Return moves focus to the next spinner, or commits
        /// on the last one. Up and Down only play a sound and return false, so the spinner still
        /// changes its value.
        /// </summary>
        private bool OnSpinKeyEvent(object source, View.KeyEventArgs e)
        {
            if (source is SpinControlV view)
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "XF86Back")
                    {
                        OnHide();
                        return true;
                    }

                    else if (e.Key.KeyPressedName == "Return")
                    {
                        int currentIndex = FindIndex(view, SpinArray);

                        // A sender whose name matches no spinner is still consumed, but nothing
                        // else happens.
                        if (currentIndex < 0)
                        {
                            return true;
                        }
                        if (IsEndIndex(currentIndex))
                        {
                            SetTime();
                        }
                        else
                        {
                            FocusManager.Instance.SetCurrentFocusView(SpinArray[currentIndex + 1]);
                        }
                        return true;
                    }

                    else if (e.Key.KeyPressedName == "Up"
                        || e.Key.KeyPressedName == "Down")
                    {
                        AudioFeedbackUtil.PlaySoundForNavigation();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only the last spinner commits on touch: a primary press and release shorter than
        /// longPressedTime calls SetTime. Touches on other spinners return false so they keep their
        /// normal handling.
        /// </summary>
        private bool OnSpinTouchEvent(object source, View.TouchEventArgs e)
        {
            if (source is SpinControlV view)
            {
                int currentIndex = FindIndex(view, SpinArray);

                if (currentIndex < 0)
                {
                    return false;
                }

                if (IsEndIndex(currentIndex)
                    && e.Touch.GetMouseButton(0) == MouseButton.Primary)
                {
                    if (e.Touch.GetState(0) == PointStateType.Down)
                    {
                        PrimaryTouchDownTime = e.Touch.GetTime();
                    }
                    else if (e.Touch.GetState(0) == PointStateType.Up
                        && (e.Touch.GetTime() - PrimaryTouchDownTime) < GUIConfig.longPressedTime)
                    {
                        SetTime();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A short primary click on the component counts as a click outside the spinners and
        /// commits through MouseClickOutOfRange; a press longer than longPressedTime does nothing.
        /// </summary>
        protected override bool OnComponentTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up
                    && (e.Touch.GetTime() - PrimaryTouchDownTime) < GUIConfig.longPressedTime)
                {
                    MouseClickOutOfRange();
                    return true;
                }
            }

            return false;
        }

        private bool OnSpinLinerTouchEvent(object source, View.TouchEventArgs e)
        {
            return true;
        }
        /// <summary>
        /// Both strings come from translation ids, so the AP spinner shows and speaks localized AM
        /// and PM text.
        /// </summary>
        private void InitValueList()
        {
            APList = new List<string>()
            {
                Singleton<DataProvider>.GetInstance().GetTranslationStr("COM_BDP_SID_AM_TEXT"),
                Singleton<DataProvider>.GetInstance().GetTranslationStr("COM_BDP_SID_PM_TEXT"),
            };
        }

        /// <summary>
        /// Matches by Name rather than by reference and returns -1 when nothing matches; the
        /// parameter shadows the field of the same name.
        /// </summary>
        private int FindIndex(global::Tizen.TV.FLUX.Component.SpinControlV spin, global::Tizen.TV.FLUX.Component.SpinControlV[] SpinArray)
        {
            for (int index = 0; index < SpinArray.Length; index++)
            {
                if (spin.Name == SpinArray[index].Name)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// The last position is 1 for the two-spinner HM layout and 2 for both three-spinner
        /// layouts, whichever end AP is on.
        /// </summary>
        private bool IsEndIndex(int index)
        {
            if (spinType == SpinTimeType.HM)
            {
                return index == 1;
            }
            else
            {
                return index == 2;
            }
        }

        public override string GetSubType()
        {
            return "SpinTime";
        }

        /// <summary>
        /// Clicking outside the popup commits the current values instead of discarding them.
        /// </summary>
        public override void MouseClickOutOfRange()
        {
            SetTime();
        }

        /// <summary>
        /// Scrolling the parent list also commits, so edits are reported before the popup moves
        /// away.
        /// </summary>
        public override void ParentListTouchScrollStarted()
        {
            SetTime();
        }

        /// <summary>
        /// Only HM uses the three-argument callback; every other spinType reports newAP through
        /// OnClick.
        /// </summary>
        private void SetTime()
        {
            if (spinType == SpinTimeType.HM)
            {
                OnHMClick(newHour, newMinute, true);
            }
            else
            {
                OnClick(newHour, newMinute, newAP, true);
            }
        }
    }
}
