/*
 * Shows a date picker as a sub-popup with three vertical spin controls for year, month and day,
 * separated by "/" text boxes, in an order chosen by SpinDateType. Create must run first: it
 * builds the layouts, fills the spins through InitSpinValue, then attaches the handlers and grabs
 * number keys. Value changes update newYear, newMonth and newDay, and year or month changes reset
 * the day spin's range through CheckDaysValid. SetDate passes those values to OnClick. It runs on
 * Return in the last spin, a short tap on the last spin, a short tap outside the spins, or a
 * parent list scroll. Dispose releases the key grab and handlers that Create set up.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.App.Menu
{
    class SpinDate : SubPopup
    {
        private Layout rootLayout;
        private Layout spinLiner;
        /// <summary>
        /// Positions follow SpinDateType; handlers find a spin's role by its Name, not by its
        /// position here.
        /// </summary>
        private SpinControlV[] SpinArray = new SpinControlV[3];
        /// <summary>
        /// Two delimiters go between the three spins.
        /// </summary>
        private SettingTextBox[] DelimiterArray = new SettingTextBox[2];

        /// <summary>
        /// Shared by OnSpinTouchEvent and OnComponentTouchEvent; a later Up event is measured
        /// against it to tell a short tap from a long press.
        /// </summary>
        private uint PrimaryTouchDownTime;
        /// <summary>
        /// newYear, newMonth and newDay start as the given date and track the spins; SetDate
        /// reports them.
        /// </summary>
        private int newYear;
        private int newMonth;
        private int newDay;
        private int oldYear;
        private int oldMonth;
        private int oldDay;
        /// <summary>
        /// Called by SetDate with year, month, day and true.
        /// </summary>
        public Action<int, int, int,bool> OnClick
        {
            get;
            set;
        }
        /// <summary>
        /// Year spin range is 2001 to 2099; there is no day maximum field because the day limit
        /// comes from DateTime.DaysInMonth.
        /// </summary>
        private readonly int minYear = 2001;
        private readonly int maxYear = 2099;
        private readonly int minMonth = 1;
        private readonly int maxMonth = 12;
        private readonly int minDay = 1;

        /// <summary>
        /// These names tag each spin's role; FindIndex, FindSpin and every handler compare against
        /// them.
        /// </summary>
        readonly string yearName = "Year";
        readonly string monthName = "Month";
        readonly string dayName = "Day";

        public SpinDate(ComponentWrapper parent) : base(parent)
        {
        }
        public void Create(DateTime date, SpinDateType spinType)
        {
            // Registers this instance as the current sub-popup before anything is built.
            CurrentState.CurrentSubPopup = this;
            oldYear = date.Year;
            oldMonth = date.Month;
            oldDay = date.Day;
            newYear = oldYear;
            newMonth = oldMonth;
            newDay = oldDay;

            // root layout 생성
            rootLayout = new Layout(LayoutTypes.VerticalLayout)
            {
                UnitSizeHeight = 15,
                UnitSizeWidth = parent.UnitSizeWidth,
                UnitCornerRadius = (Vector4)4f,
            };

            rootLayout.LayoutParam.Align = Aligns.VCenter | Aligns.HCenter;

            parent.Attach(rootLayout);

            // Spin Contorl어울리는
            spinLiner = new Layout(LayoutTypes.HorizontalLayout)
            {
                UnitSize = new UnitSize(57, 15),
                UnitCornerRadius = (Vector4)4f,
            };
            spinLiner.LayoutParam.ItemGap = 0;
            spinLiner.LayoutParam.Padding.Left = 3;
            spinLiner.LayoutParam.Align = Aligns.VCenter | Aligns.Left;
            spinLiner.ThemeBackgroundColorChip = "CC_BG14100";
            // OnSpinLinerTouchEvent always returns true, so touches on the strip are marked as
            // handled.
            spinLiner.TouchEvent += OnSpinLinerTouchEvent;

            rootLayout.Add(spinLiner);

            for (int i = 0; i < SpinArray.Length; i++)
            {
                // LoopingEnabled lets a spin wrap from its maximum back to its minimum, so a year
                // change can jump from 2099 to 2001.
                SpinArray[i] = new SpinControlV("C_SpinControlV_01")
                {
                    Focusable = true,
                    UnitSize = new UnitSize(15, 9),
                    AutoProcessNumberKeyEnabled = true,
                    LoopingEnabled = true
                };

                // The as-cast and null check skip inner text elements that the template does not
                // contain.
                TextBox element1 = ((Component)SpinArray[i]).GetElement("1-2-1-1") as TextBox;
                if (element1 != null)
                {
                    element1.TextEnlargeEnabled = false;
                }

                TextBox element2 = ((Component)SpinArray[i]).GetElement("1-2-1-2") as TextBox;
                if (element2 != null)
                {
                    element2.TextEnlargeEnabled = false;
                }
                spinLiner.Add(SpinArray[i]);
            }

            for (int i = 0; i < DelimiterArray.Length; i++)
            {
                DelimiterArray[i] = new SettingTextBox("C_TextBoxSingleLine_01")
                {
                    Focusable = false,
                    UnitSize = new UnitSize(3, 9),
                    Text = "/",
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                };
                // Inserting at 2*i+1 places i=0 at index 1 (after the first spin) and i=1 at index
                // 3 (after the second spin). This yields spin / spin / spin.
                spinLiner.Insert(2 * i + 1, DelimiterArray[i]);
            }

            // Names, ranges and values are set before the handlers below are attached, so the
            // handlers see named spins from the start.
            InitSpinValue(spinType);

            for (int i = 0; i < SpinArray.Length; i++)
            {
                SpinArray[i].ValueChangedEvent += OnSpinValueChanged;
                SpinArray[i].KeyEvent += OnSpinKeyEvent;
                SpinArray[i].TouchEvent += OnSpinTouchEvent;
                SpinArray[i].FocusGained += OnSpinFocusGained;
            }

            spinLiner.UpdateLayout();

            rootLayout.UpdateLayout();
            parent.UpdateLayout();

            // Number keys stay grabbed until Dispose releases them; AutoProcessNumberKeyEnabled
            // lets the spins take digit input.
            CurrentState.GrabKey(GrabKeyTypes.Number);
        }

        public void SetFocus()
        {   
            // Focuses position 0, which is the year, month or day spin depending on SpinDateType.
            FocusManager.Instance.SetCurrentFocusView(SpinArray[0]); 
        }

        /// <summary>
        /// Runs the teardown in reverse order to Create. It releases the key grab, detaches every
        /// handler subscribed in Create, and disposes spins and delimiters before their containing
        /// layouts, then the base sub-popup.
        /// </summary>
        public override void Dispose()
        {
            FSLogger.Info();

            CurrentState.UnGrabKey(GrabKeyTypes.Number);

            spinLiner.TouchEvent -= OnSpinLinerTouchEvent;
            for (int i = 0; i < SpinArray.Length; i++)
            {
                SpinArray[i].ValueChangedEvent -= OnSpinValueChanged;
                SpinArray[i].KeyEvent -= OnSpinKeyEvent;
                SpinArray[i].TouchEvent -= OnSpinTouchEvent;
                SpinArray[i].FocusGained -= OnSpinFocusGained;
                EraseUtil.DisposeAndEraseComponent(ref SpinArray[i]);
            }
            Array.Clear(SpinArray, 0, SpinArray.Length);
            // ref x refers to the lambda parameter, so only the components are disposed here and
            // the Array.Clear on the next line empties the slots.
            Array.ForEach(DelimiterArray, x => EraseUtil.DisposeAndEraseComponent(ref x));
            Array.Clear(DelimiterArray, 0, DelimiterArray.Length);

            EraseUtil.DisposeAndEraseLayout(ref spinLiner);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);

            base.Dispose();
        }

        /// <summary>
        /// Maps the roles onto positions: YMD, MDY or DMY. In each case the day maximum is
        /// DaysInMonth of the current year and month, e.g. 2024 and 2 give 29, 2023 and 2 give 28.
        /// A spinType matching no case leaves the spins unnamed.
        /// </summary>
        private void InitSpinValue(SpinDateType spinType)
        {
            switch (spinType)
            {
                case SpinDateType.YMD:
                    SpinArray[0].Name = yearName;
                    SpinArray[0].MinValue = minYear;
                    SpinArray[0].MaxValue = maxYear;
                    SpinArray[0].CurrentValue = newYear;

                    SpinArray[1].Name = monthName;
                    SpinArray[1].MinValue = minMonth;
                    SpinArray[1].MaxValue = maxMonth;
                    SpinArray[1].CurrentValue = newMonth;

                    SpinArray[2].Name = dayName;
                    SpinArray[2].MinValue = minDay;
                    SpinArray[2].MaxValue = DateTime.DaysInMonth(newYear, newMonth);
                    SpinArray[2].CurrentValue = newDay;
                    break;

                case SpinDateType.MDY:
                    SpinArray[0].Name = monthName;
                    SpinArray[0].MinValue = minMonth;
                    SpinArray[0].MaxValue = maxMonth;
                    SpinArray[0].CurrentValue = newMonth;

                    SpinArray[1].Name = dayName;
                    SpinArray[1].MinValue = minDay;
                    SpinArray[1].MaxValue = DateTime.DaysInMonth(newYear, newMonth);
                    SpinArray[1].CurrentValue = newDay;

                    SpinArray[2].Name = yearName;
                    SpinArray[2].MinValue = minYear;
                    SpinArray[2].MaxValue = maxYear;
                    SpinArray[2].CurrentValue = newYear;
                    break;

                case SpinDateType.DMY:
                    SpinArray[0].Name = dayName;
                    SpinArray[0].MinValue = minDay;
                    SpinArray[0].MaxValue = DateTime.DaysInMonth(newYear, newMonth);
                    SpinArray[0].CurrentValue = newDay;

                    SpinArray[1].Name = monthName;
                    SpinArray[1].MinValue = minMonth;
                    SpinArray[1].MaxValue = maxMonth;
                    SpinArray[1].CurrentValue = newMonth;
                    
                    SpinArray[2].Name = yearName;
                    SpinArray[2].MinValue = minYear;
                    SpinArray[2].MaxValue = maxYear;
                    SpinArray[2].CurrentValue = newYear;
                    break;
            }
        }

        /// <summary>
        /// Builds a screen-reader phrase: role label, item count, spoken current value, then ", ".
        /// The count is MaxValue - MinValue + 1, e.g. 2099 - 2001 + 1 = 99 for years, or 30 for
        /// days in April. A spin with no known name speaks only ", ". Any exception is logged and
        /// nothing is spoken.
        /// </summary>
        private void OnSpinFocusGained(object sender, EventArgs e)
        {
            FSLogger.Info();

            SpinControlV spin = sender as SpinControlV;
            if (spin != null)
            {
                try
                {
                    string TTS = string.Empty;

                    if (spin.Name == yearName)
                    {
                        TTS += CommonUtil.GetTranslation("COM_SID_YEAR");
                        TTS += ", ";
                        // The count uses the range at focus time, so the day count reflects any
                        // CheckDaysValid change made before focus arrives.
                        TTS += CommonUtil.GetTotalNumberStr(spin.MaxValue - spin.MinValue + 1);
                        TTS += DateUtil.GetYearTTS(spin.CurrentValue);
                    }
                    else if (spin.Name == monthName)
                    {
                        TTS += CommonUtil.GetTranslation("COM_SID_MONTH");
                        TTS += ", ";
                        TTS += CommonUtil.GetTotalNumberStr(spin.MaxValue - spin.MinValue + 1);
                        TTS += DateUtil.GetMonthTTS(spin.CurrentValue);
                    }
                    else if (spin.Name == dayName)
                    {
                        TTS += CommonUtil.GetTranslation("COM_SID_DAY");
                        TTS += ", ";
                        TTS += CommonUtil.GetTotalNumberStr(spin.MaxValue - spin.MinValue + 1);
                        TTS += DateUtil.GetDateTTS(spin.CurrentValue);
                    }

                    TTS += ", ";
                    TTSWrapper.Instance.Play(TTS, 150);
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex.ToString());
                }
            }

        }

        /// <summary>
        /// Year and month changes call CheckDaysValid because the number of days depends on both; a
        /// day change only stores and speaks the value.
        /// </summary>
        private void OnSpinValueChanged(object sender, SpinControlBase.ValueChangedArgs e)
        {
            SpinControlV spin = sender as SpinControlV;
            if (spin != null)
            {
                if (spin.Name == yearName)
                {
                    newYear = e.CurrentValue;
                    CheckDaysValid();
                    TTSWrapper.Instance.Play(DateUtil.GetYearTTS(newYear), 150);
                }
                else if (spin.Name == monthName)
                {
                    newMonth = e.CurrentValue;
                    CheckDaysValid();
                    TTSWrapper.Instance.Play(DateUtil.GetMonthTTS(newMonth), 150);
                }
                else if (spin.Name == dayName)
                {
                    newDay = e.CurrentValue;
                    TTSWrapper.Instance.Play(DateUtil.GetDateTTS(newDay), 150);
                }
            }
        }

        /// <summary>
        /// Back hides the popup. Return moves focus to the next position, or commits with SetDate
        /// on the last one. Up and Down only play a navigation sound and return false, so the spin
        /// control still changes its value. Key Up events fall through to false.
        /// </summary>
        private bool OnSpinKeyEvent(object source, View.KeyEventArgs e)
        {
            SpinControlV spin = source as SpinControlV;
            if (spin != null)
            {
                int index = FindIndex(spin, SpinArray);
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "XF86Back")
                    {
                        OnHide();
                        return true;
                    }
                    else if (e.Key.KeyPressedName == "Return")
                    {
                        //베젤 enter는 항상 다음으로 포커스 이동
                        if (index < 0)
                        {
                            return true;
                        }
                        if (index == SpinArray.Length - 1)
                        {
                            SetDate();
                        }
                        else
                        {
                            FocusManager.Instance.SetCurrentFocusView(SpinArray[index+1]);
                        }
                        return true;
                    }
                    else
                    {
                        if (e.Key.KeyPressedName == "Up" || e.Key.KeyPressedName == "Down")
                        {
                            AudioFeedbackUtil.PlaySoundForNavigation();
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only the last spin commits on touch. Down stores the time, and a primary Up counts as a
        /// tap if it comes before GUIConfig.longPressedTime. For example, Down at 1000 and Up at
        /// 1200 give 200, which commits when longPressedTime is larger. Touches on the other spins
        /// return false.
        /// </summary>
        private bool OnSpinTouchEvent(object source, View.TouchEventArgs e)
        {
            SpinControlV spin = source as SpinControlV;
            if (spin != null)
            {
                int index = FindIndex(spin, SpinArray);
                if (index < 0)
                {
                    return false;
                }
                if (index == SpinArray.Length - 1 && e.Touch.GetMouseButton(0) == MouseButton.Primary)
                {
                    if (e.Touch.GetState(0) == PointStateType.Down)
                    {
                        PrimaryTouchDownTime = e.Touch.GetTime();
                    }
                    else if (e.Touch.GetState(0) == PointStateType.Up
                        && e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                    {
                        SetDate();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Handles touches outside the spins with the same short-tap timing as OnSpinTouchEvent,
        /// and commits the current date through MouseClickOutOfRange.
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
                    && e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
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
        /// Keeps the day spin within the month. For example, 31 January with the month changed to
        /// February 2023 gives 28 days; 31 &gt; 28, so the day spin is set to 1. The reset goes
        /// through the spin's CurrentValue rather than assigning newDay here.
        /// </summary>
        private void CheckDaysValid()
        {
            SpinControlV dayValue = FindSpin(dayName, SpinArray);
            if (dayValue != null)
            {
                int daysInMonth = DateTime.DaysInMonth(newYear, newMonth);
                dayValue.MaxValue = daysInMonth;
                if (newDay > daysInMonth)
                {
                    dayValue.CurrentValue = 1;
                }
            }
        }

        /// <summary>
        /// Matches by Name rather than by reference, returning the position of the spin with that
        /// role, or -1 when none matches.
        /// </summary>
        private int FindIndex(SpinControlV spin, SpinControlV[] SpinArray)
        {
            for (int i = 0; i < SpinArray.Length; i++)
            {
                if (spin.Name == SpinArray[i].Name)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the first spin whose Name equals name, or null when none does, which makes
        /// CheckDaysValid do nothing.
        /// </summary>
        private SpinControlV FindSpin(string name, SpinControlV[] SpinArray)
        {
            for (int i = 0; i < SpinArray.Length; i++)
            {
                if (name == SpinArray[i].Name)
                {
                    return SpinArray[i];
                }
            }
            return null;
        }

        public override string GetSubType()
        {
            return "SpinDate";
        }

        /// <summary>
        /// A click outside the popup commits the values shown, not the starting date.
        /// </summary>
        public override void MouseClickOutOfRange()
        {
            SetDate();
        }

        /// <summary>
        /// A scroll in the parent list also commits the current values.
        /// </summary>
        public override void ParentListTouchScrollStarted()
        {
            SetDate();
        }

        /// <summary>
        /// Sends the tracked values as they are, with true as the fourth argument. A day value
        /// reset by CheckDaysValid is included once the spin has reported it through
        /// OnSpinValueChanged.
        /// </summary>
        private void SetDate()
        {
            OnClick(newYear, newMonth, newDay,true);
        }
    }
}
