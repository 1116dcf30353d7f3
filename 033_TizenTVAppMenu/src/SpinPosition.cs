/*
 * Shows a bottom-anchored popup strip in which a latitude or longitude is picked with three
 * looping vertical spinners: whole degrees, a single tenths-style digit, and a direction, with "/"
 * separators between them. Create must run first: it stores the incoming values, builds the
 * layouts, wires the handlers and grabs number keys, while Dispose unhooks and releases the same
 * things. The value-change handlers keep the working values in step with the spinners and enforce
 * that the digit spinner stays 0 whenever degrees sit at the limit. Return on the last spinner, or
 * a primary tap released on it, reports the three values through OnClick, flagged by whether they
 * differ from those passed to Create.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using KeyEventArgs = Tizen.NUI.BaseComponents.View.KeyEventArgs;
using TouchEventArgs = Tizen.NUI.BaseComponents.View.TouchEventArgs;

namespace Tizen.TV.App.Menu
{
    internal class SpinPosition : SubPopup
    {
        /// <summary>
        /// Receives degrees, digit, direction index and a flag that is true only when at least one
        /// of the three differs from the value given to Create.
        /// </summary>
        public Action<int, int, int, bool> OnClick { get; set; }
        private List<String> DirList;
        /// <summary>
        /// Index 0 is degrees, 1 is the single digit, 2 is the direction; handlers rely on this
        /// order.
        /// </summary>
        SpinControlV[] SpinArray = new SpinControlV[3];
        SettingTextBox[] DelimiterArray = new SettingTextBox[2];
        /// <summary>
        /// FindIndex and the handlers tell spinners apart by these names rather than by reference.
        /// </summary>
        private readonly string spin0Name = "Spin0";
        private readonly string spin1Name = "Spin1";
        private readonly string spin2Name = "Spin2";
        private SpinPositionType spinPositionType;
        private Layout rootLayout;
        private Layout spinLiner;
        /// <summary>
        /// Working values, updated as the spinners change and sent out by OnClick.
        /// </summary>
        private int newSpin0, newSpin1, newSpin2;
        /// <summary>
        /// Values as passed to Create, kept unchanged for the "changed" flag sent with OnClick.
        /// </summary>
        private int oldSpin0, oldSpin1, oldSpin2;
        /// <summary>
        /// Maximum degree value: 180 for longitude, 90 otherwise. At this value the digit spinner
        /// is forced to 0.
        /// </summary>
        private int spin0Limit;

        public SpinPosition(ComponentWrapper parent) : base(parent)
        {
        }

        /// <summary>
        /// positionValue must hold at least three entries. Its third entry is used as an index into
        /// DirList, so it is expected to be 0 or 1.
        /// </summary>
        public void Create(int[] positionValue, SpinPositionType spinType)
        {
            CurrentState.CurrentSubPopup = this;
            FSLogger.InfoC($"positionValue : {positionValue[0]},{positionValue[1]},{positionValue[2]}");
            oldSpin0 = positionValue[0];
            oldSpin1 = positionValue[1];
            oldSpin2 = positionValue[2];
            newSpin0 = oldSpin0;
            newSpin1 = oldSpin1;
            newSpin2 = oldSpin2;
            FSLogger.InfoC($"{spinType}");
            spinPositionType = spinType;
            // Any type other than Longitude is treated as latitude, with limit 90 and N/S labels.
            if (spinType == SpinPositionType.Longitude)
            {
                spin0Limit = 180;
                DirList = new List<string>
                {
                    DataProvider.GetInstance().GetTranslationStr("E"),
                    DataProvider.GetInstance().GetTranslationStr("W")
                };
            }
            else
            {
                spin0Limit = 90;
                DirList = new List<string>
                {
                    DataProvider.GetInstance().GetTranslationStr("N"),
                    DataProvider.GetInstance().GetTranslationStr("S")
                };
            }
            rootLayout = new Layout(LayoutTypes.Linear)
            {
                UnitSizeHeight = 15,
                UnitSizeWidth = parent.UnitSizeWidth,
                UnitCornerRadius = 4,
            };
            rootLayout.LayoutParam.Align = Aligns.Bottom;
            parent.Attach(rootLayout);
            spinLiner = new Layout(LayoutTypes.Column)
            {
                UnitSize = new UnitSize(57, 15),
                UnitCornerRadius = 4,
            };
            spinLiner.LayoutParam.ItemGap = 0;
            spinLiner.LayoutParam.Padding.Left = 3;
            spinLiner.LayoutParam.Align = Aligns.Left;
            spinLiner.ThemeBackgroundColorChip = "CC_BG14100";
            spinLiner.TouchEvent += OnSpinLinerTouchEvent;
            rootLayout.Add(spinLiner);
            
            // All three spinners are added first, so the delimiters inserted below land between
            // them.
            for (int i = 0; i < SpinArray.Length; i++)
            {
                SpinArray[i] = new SpinControlV("C_SpinControlV_01")
                {
                    Focusable = true,
                    UnitSize = new UnitSize(15, 9),
                    LoopingEnabled = true,
                };
                if (SpinArray[i].GetElement("1-2-1-1") is TextBox upperText)
                {
                    upperText.TextEnlargeEnabled = false;
                }
                if (SpinArray[i].GetElement("1-2-1-2") is TextBox lowerText)
                {
                    lowerText.TextEnlargeEnabled = false;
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
                // Inserting at 1 and then 3 turns [S0,S1,S2] into [S0,D0,S1,D1,S2]. Each insert
                // shifts the later items, which is why the index is 2*i+1.
                spinLiner.Insert(2 * i + 1, DelimiterArray[i]);
            }

            // Values are set before the handlers are attached, so the initial assignments go
            // through no handler and no speech is played.
            InitSpinValue();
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
            // Number keys are grabbed here and released in Dispose. The two calls must stay
            // paired.
            CurrentState.GrabKey(GrabKeyTypes.Number);
        }

        /// <summary>
        /// Only valid after Create, because SpinArray is empty until then.
        /// </summary>
        public void SetFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(SpinArray[0]);
        }

        public override void Dispose()
        {
            FSLogger.Info("Dispose");
            // Releases the number-key grab taken in Create. Handlers are detached before the
            // components are disposed.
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
            Array.ForEach(DelimiterArray, x => EraseUtil.DisposeAndEraseComponent(ref x));
            Array.Clear(DelimiterArray, 0, DelimiterArray.Length);
            EraseUtil.DisposeAndEraseLayout(ref spinLiner);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);
            base.Dispose();
        }

        /// <summary>
        /// Range and start value for each spinner. Degrees run from 0 to spin0Limit, the digit from
        /// 0 to 9, and the direction from 0 to 1, shown as DirList text. Number-key entry is
        /// enabled only on the two numeric spinners.
        /// </summary>
        private void InitSpinValue()
        {
            SpinArray[0].Name = spin0Name;
            SpinArray[0].MinValue = 0;
            SpinArray[0].MaxValue = spin0Limit;
            SpinArray[0].CurrentValue = newSpin0;
            SpinArray[0].AutoProcessNumberKeyEnabled = true;

            SpinArray[1].Name = spin1Name;
            SpinArray[1].MinValue = 0;
            SpinArray[1].MaxValue = 9;
            SpinArray[1].CurrentValue = newSpin1;
            SpinArray[1].AutoProcessNumberKeyEnabled = true;

            SpinArray[2].Name = spin2Name;
            SpinArray[2].MinValue = 0;
            SpinArray[2].MaxValue = 1;
            SpinArray[2].CurrentValue = newSpin2;
            SpinArray[2].TextStringList = DirList;

            // Brings any out-of-range start values back into range and copies the results into the
            // new* fields. Example with longitude: a start of -1 degrees becomes 180, and then the
            // digit is set to 0.
            CheckPositionValue();
            // At the limit the digit spinner starts disabled, matching the rule enforced in
            // OnSpinValueChanged.
            if (SpinArray[0].CurrentValue == spin0Limit)
            {
                SpinArray[1].Disabled = true;
            }
            else
            {
                SpinArray[0].Disabled = false;
            }
        }

        /// <summary>
        /// Builds the text read aloud when a spinner gains focus: the count of choices, then the
        /// current value, then "disabled" if that applies. The count is MaxValue - MinValue + 1,
        /// giving 181 for longitude degrees, 10 for the digit and 2 for the direction. Any failure
        /// is logged rather than thrown.
        /// </summary>
        private void OnSpinFocusGained(object sender, EventArgs e)
        {
            FSLogger.Info("OnSpinFocusGained");
            try
            {
                SpinControlV spin = sender as SpinControlV;
                if (spin != null)
                {
                    string str = "";
                    str += CommonUtil.GetTotalNumberStr(spin.MaxValue - spin.MinValue + 1);
                    if (spin.Name == spin0Name || spin.Name == spin1Name)
                    {
                        str += spin.CurrentValue.ToString();
                    }
                    else if (spin.Name == spin2Name)
                    {
                        // The direction is read as its translated label instead of the raw 0/1
                        // index.
                        str += DirList[spin.CurrentValue].ToString();
                    }

                    str += ", ";
                    str += spin.Disabled ? CommonUtil.GetTranslation("TV_SID_DISABLED") : "";

                    TTSWrapper.Instance.Play(str);
                }
            }
            catch (Exception err)
            {
                FSLogger.Error(err.ToString());
            }
        }

        /// <summary>
        /// Keeps the new* fields in step with user changes and speaks the new value.
        /// </summary>
        private void OnSpinValueChanged(object sender, SpinControlBase.ValueChangedArgs e)
        {
            SpinControlV spin = sender as SpinControlV;
            if (spin != null)
            {
                string str = string.Empty;
                if (spin.Name == spin0Name)
                {
                    newSpin0 = e.CurrentValue;
                    // When degrees reach the limit, the digit is reset to 0 and locked. Example:
                    // for longitude, moving to 180 while the digit shows 5 sets it to 0 and
                    // disables it. Moving off the limit enables it again.
                    if (SpinArray[0].CurrentValue == spin0Limit)
                    {
                        FSLogger.Info("spin 0 is limit value , spin 1 will always be 0");
                        newSpin1 = 0;
                        SpinArray[1].CurrentValue = newSpin1;
                        SpinArray[1].Disabled = true;
                    }
                    else
                    {
                        SpinArray[1].Disabled = false;
                    }
                    str += spin.CurrentValue.ToString();
                }
                else if (spin.Name == spin1Name)
                {
                    FSLogger.Info("log");
                    // If the digit changes while degrees are at the limit, it is pushed back to 0
                    // instead of being accepted.
                    if (SpinArray[0].CurrentValue == spin0Limit && SpinArray[1].CurrentValue != 0)
                    {
                        FSLogger.Info("spin 0 is limit value , spin 1 will always be 0");
                        newSpin1 = 0;
                        SpinArray[1].CurrentValue = newSpin1;
                    }
                    else
                    {
                        newSpin1 = e.CurrentValue;
                    }
                    str += spin.CurrentValue.ToString();
                }
                else if (spin.Name == spin2Name)
                {
                    newSpin2 = e.CurrentValue;
                    str += DirList[spin.CurrentValue].ToString();
                }
                str += ", ";
                str += spin.Disabled ? CommonUtil.GetTranslation("TV_SID_DISABLED") : "";
                TTSWrapper.Instance.Play(str);
            }
        }

        /// <summary>
        /// Handles key-down only and returns true to consume the key. Back hides the popup. Return
        /// moves focus to the next spinner, or on the last one reports the values. Up/Down play a
        /// navigation sound and are consumed on a disabled spinner, so that spinner's value cannot
        /// be changed.
        /// </summary>
        private bool OnSpinKeyEvent(object source, KeyEventArgs e)
        {
            SpinControlV spin = source as SpinControlV;
            if (spin != null && e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    OnHide.Invoke();
                    return true;
                }
                else if (e.Key.KeyPressedName == "Return")
                {
                    int Index = FindIndex(spin, SpinArray);
                    // The sender is not one of the three spinners. The key is still consumed, but
                    // nothing else happens.
                    if (Index == -1)
                    {
                        return true;
                    }

                    if (Index == SpinArray.Length - 1)
                    {
                        FSLogger.InfoC($"oldspin {oldSpin0},{oldSpin1},{oldSpin2}");
                        FSLogger.InfoC($"newspin {newSpin0},{newSpin1},{newSpin2}");
                        // Builds the changed flag by comparing all three working values with those
                        // from Create.
                        if (newSpin0 != oldSpin0 || newSpin1 != oldSpin1 || newSpin2 != oldSpin2)
                        {
                            OnClick.Invoke(newSpin0, newSpin1, newSpin2, true);
                        }
                        else
                        {
                            OnClick.Invoke(newSpin0, newSpin1, newSpin2, false);
                        }
                    }
                    else
                    {
                        FocusManager.Instance.SetCurrentFocusView(SpinArray[Index + 1]);
                    }
                    return true;
                }
                else if (e.Key.KeyPressedName == "Up" || e.Key.KeyPressedName == "Down")
                {
                    AudioFeedbackUtil.PlaySoundForNavigation();
                    if (spin.Disabled)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reacts only to a primary-button release on the direction spinner, the last one, and
        /// reports the values the same way Return does. Touches on the other spinners return false.
        /// </summary>
        private bool OnSpinTouchEvent(object source, TouchEventArgs e)
        {
            SpinControlV spin = source as SpinControlV;
            if (spin != null)
            {
                int Index = FindIndex(spin, SpinArray);
                if (Index == -1)
                {
                    return false;
                }

                if (Index == SpinArray.Length - 1 && e.Touch.GetMouseButton(0) == MouseButton.Primary
                    && e.Touch.GetState(0) != PointStateType.Down && e.Touch.GetState(0) == PointStateType.Up)
                {
                    if (newSpin0 != oldSpin0 || newSpin1 != oldSpin1 || newSpin2 != oldSpin2)
                    {
                        OnClick.Invoke(newSpin0, newSpin1, newSpin2, true);
                    }
                    else
                    {
                        OnClick.Invoke(newSpin0, newSpin1, newSpin2, false);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A primary-button release that reaches the popup itself hides it.
        /// </summary>
        protected override bool OnComponentTouchEvent(object source, TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary
                    && e.Touch.GetState(0) != PointStateType.Down && e.Touch.GetState(0) == PointStateType.Up)
            {
                OnHide?.Invoke();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks every touch on the spinner strip as consumed, so it is not passed on to enclosing
        /// views.
        /// </summary>
        private bool OnSpinLinerTouchEvent(object source, TouchEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Linear search by Name that returns the array position, or -1 when no name matches.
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
        /// Wraps out-of-range values around instead of clamping them: below the minimum goes to the
        /// maximum, and above the maximum goes to 0. Example with latitude: 95 degrees becomes 0,
        /// and -1 becomes 90. Each result is written back to its new* field.
        /// </summary>
        private void CheckPositionValue()
        {
            FSLogger.InfoC($"before {SpinArray[0].CurrentValue},{SpinArray[1].CurrentValue},{SpinArray[2].CurrentValue}");
            if (SpinArray[0].CurrentValue < 0)
            {
                SpinArray[0].CurrentValue = spin0Limit;
            }
            else if (SpinArray[0].CurrentValue > spin0Limit)
            {
                SpinArray[0].CurrentValue = 0;
            }

            newSpin0 = SpinArray[0].CurrentValue;

            // The limit check comes before the range checks, so at the limit the digit is always 0
            // whatever it held.
            if (SpinArray[0].CurrentValue == spin0Limit)
            {
                SpinArray[1].CurrentValue = 0;
            }
            else if (SpinArray[1].CurrentValue < 0)
            {
                SpinArray[1].CurrentValue = 9;
            }
            else if (SpinArray[1].CurrentValue > 9)
            {
                SpinArray[1].CurrentValue = 0;
            }
            newSpin1 = SpinArray[1].CurrentValue;

            if (SpinArray[2].CurrentValue < 0)
            {
                SpinArray[2].CurrentValue = 1;
            }
            else if (SpinArray[2].CurrentValue > 1)
            {
                SpinArray[2].CurrentValue = 0;
            }
            newSpin2 = SpinArray[2].CurrentValue;
            FSLogger.InfoC($"after  {SpinArray[0].CurrentValue},{SpinArray[1].CurrentValue},{SpinArray[2].CurrentValue}");
        }

        /// <summary>
        /// Returns the fixed identifier for this popup kind.
        /// </summary>
        public override string GetSubType()
        {
            return "SpinPosition";
        }
    }
}
