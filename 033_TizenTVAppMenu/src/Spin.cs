/*
 * Shows one numeric spinner as a sub-popup for a single menu item, loads the item's stored value,
 * lets the user change it and reports the result. Create must run first: it picks the range and
 * width from the menu id, builds a bottom-centred layout with a background strip and the spinner,
 * loads the current value, hooks key, touch, focus and screen-scale handlers, and grabs number
 * keys; Dispose undoes these. Most ids hand the result to the caller through OnClick as a "value
 * unit" string plus a changed flag. A few ids instead write each Up or Down step straight to the
 * data provider and refresh the parent page when closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using FluxView = Tizen.TV.FLUX.FluxView;
using Layout = Tizen.TV.FLUX.Component.Layout;
using SpinControlV = Tizen.TV.FLUX.Component.SpinControlV;
using SpinControlBase = Tizen.TV.FLUX.Component.SpinControlBase;
using Tizen.TV.System.Avoc;
using LayoutTypes = Tizen.TV.FLUX.Component.LayoutTypes;
using Tizen.TV.System.Config;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{

    internal class Spin:SubPopup
    {
        /// <summary>
        /// Fixed bounds and digit lengths that InitMinMaxValue copies into MinMaxValue for
        /// particular menu ids.
        /// </summary>
        public class SPINUIDEFINE
        {
            public static int CABLE_OPTION_MAX_FREQ = 890000;
            public static int CABLE_OPTION_MIN_FREQ = 47000;
            public static int CABLE_OPTION_MAX_FREQ_CHINA = 898000;
            public static int CABLE_OPTION_MIN_FREQ_CHINA = 115000;
            public static int CABLE_OPTION_FREQ_STEP = 1;
            public static int CABLE_OPTION_MAX_RATE = 9999;
            public static int CABLE_OPTION_MIN_RATE = 1;
            public static int CABLE_OPTION_RATE_STEP = 1;
            public static int CABLE_OPTION_DIGIT_MAX_LENGTH = 6;
            public static int CABLE_OPTION_RATE_DIGIT_MAX_LENGTH = 4;
            public static int CONTROL_POPUP_DIGIT_MAX_LENGTH = 255;
            public static int SATCR_MIN_SLOT_NUMBER = 1;
            public static int SATCR_MAX_SLOT_NUMBER = 8;
            public static int SATCR_MAX_SLOT_NUMBER_UNICABLE_II = 8;
            public static int MIN_STEP_SIZE = 1;
            public static int MAX_STEP_SIZE = 127;
            public static int MAX_STEP_LENGTH = 3;
            public static int USER_DEFINED_TRANSPONDER_FREQUENCY_MAX_LENGTH = 5;
            public static int USER_DEFINED_TRANSPONDER_MAX_FREQUENCY = 12750;
            public static int USER_DEFINED_TRANSPONDER_MIN_FREQUENCY = 10700;
        }
        /// <summary>
        /// Per-item limits built by InitMinMaxValue; minValue and maxValue become the spinner's
        /// integer bounds in Create.
        /// </summary>
        public struct MIN_MAX_VALUE
        {
            public bool minMaxValueNeed;
            public bool minValueNeed;
            public bool maxValueNeed;
            public double minValue;
            public double maxValue;
            public int maxLength;
        };
        private Layout rootLayout;
        private Layout spinLiner;
        /// <summary>
        /// Replaced by a new instance in Create, so handlers and disposal apply to that instance.
        /// </summary>
        private SpinControlV spincontrol = new SpinControlV("C_SpinControlV_01");
        /// <summary>
        /// Time of the last primary touch-down, shared by OnSpinTouchEvent and
        /// OnComponentTouchEvent to tell a tap from a long press.
        /// </summary>
        private uint PrimaryTouchDownTime;
        /// <summary>
        /// Receives "value unit" and whether the value changed, on Return or on a short tap of the
        /// spinner.
        /// </summary>
        public Action<string,bool> OnClick {get; set;} = null;
        private MIN_MAX_VALUE MinMaxValue;
        private string menuId;
        /// <summary>
        /// newValue and oldValue are compared as strings to build OnClick's changed flag; newValue
        /// follows every spinner change, while oldValue keeps the value loaded in InitSpinValue.
        /// </summary>
        private string newValue;
        private string oldValue;
        /// <summary>
        /// Second token of the stored value, appended back after the number in OnClick; empty when
        /// the stored value has only one token.
        /// </summary>
        private string spinUnit;
        private int unitSpinWidth = 21;
        private int unitSpinHeight = 9;
        /// <summary>
        /// Ids for which gaining focus opens the deep-link numpad and Back closes that numpad
        /// before it closes the popup.
        /// </summary>
        List<string> valueContinuityList = new List<string> { "StartFrequency", "StopFrequency", "SymbolRate" };

        public Spin(ComponentWrapper parent) : base(parent)
        {
        }

        public void Create(string menuID)
        {
            // Registers this popup as the current sub-popup before any view is built.
            CurrentState.CurrentSubPopup = this;

            // menuId must be set before the two init calls, because both branch on it.
            this.menuId = menuID;
            InitMinMaxValue();
            InitUnitSpinWidth();
            //Add the rootLayout to contain spincontrol view
            rootLayout = new Layout(LayoutTypes.LayoutAbsolute)
            {
                UnitSizeHeight = 15,
                UnitSizeWidth = (parent as FluxView).UnitSizeWidth,
                UnitCornerRadius = 4.0f
            };
            // The root layout is as wide as the parent and 15 units tall, and it sits at the
            // parent's bottom centre.
            rootLayout.LayoutParam.Align = Aligns.BottomCenter;
            parent.Attach(rootLayout);

            // The strip is 5 units wider than the spinner, so for the default width of 21 it is 26
            // units wide.
            spinLiner = new Layout(LayoutTypes.LayoutHorizontal)
            {
	            UnitSize = new UnitSize(unitSpinWidth + 5, 15),
                UnitCornerRadius = 4.0f
            };
            spinLiner.LayoutParam.ItemGap = 0;
            spinLiner.LayoutParam.Align = Aligns.MiddleCenter;
            spinLiner.ThemeBackgroundColorChip = "CC_BG14100";
            // This handler consumes touches on the strip, so a touch just beside the spinner is
            // not passed on to parent views.
            spinLiner.TouchEvent += OnSpinLinerTouchEvent;
            rootLayout.Add(spinLiner);

            //Create spincontrol item
            spincontrol = new SpinControlV("C_SpinControlV_01")
            {
                Name = menuId,
                Focusable = true,
                UnitSize = new UnitSize(unitSpinWidth, unitSpinHeight),
                LoopingEnabled = true,
                AutoProcessNumberKeyEnabled = true
            };
            
            // Element paths inside the spinner template for the value text and the unit text; text
            // enlargement is switched off on each one that is found.
            var textView = spincontrol.GetElement("1-2-1-1") as TextBox;

            if (textView != null)
            {
                textView.TextEnlargeEnabled = false;
            }

            var spinUnitTextView = spincontrol.GetElement("1-2-1-2") as TextBox;

            if (spinUnitTextView != null)
            {
                spinUnitTextView.TextEnlargeEnabled = false;
            }


            spinLiner.Add(spincontrol);

            //Set values
            spincontrol.MaxValue = (int)this.MinMaxValue.maxValue;
            // The (int) cast truncates the double limits, so repeat-interval's 0.5 minimum becomes
            // 0 on the control. The bounds are set before InitSpinValue so the initial value is
            // placed within the final range.
            spincontrol.MinValue = (int)this.MinMaxValue.minValue;
            InitSpinValue();
            // Handlers are attached only after the initial value is set, so that assignment
            // reaches none of them.
            spincontrol.ValueChangedEvent += OnSpinValueChanged;
            spincontrol.KeyEvent += OnSpinKeyEvent;
            spincontrol.TouchEvent += OnSpinTouchEvent;

            spincontrol.FocusGained += OnSpinFocusGained;

            UpdateSpinOffset();

            // The touch-area offset depends on screen scale, so it is recomputed whenever the
            // scale changes.
            Avocd.screenScaleChanged += OnAvocdOnScreenScaleChanged;

            spincontrol.UpdateLayout();
            rootLayout.UpdateLayout();
            parent.UpdateLayout();
            // Number keys are grabbed while the popup exists, which lets the spinner take digit
            // input; Dispose releases them.
            CurrentState.GrabKey(GrabKeyTypes.Number);
        }

        /// <summary>
        /// The pipchannel spinner shows provider text rather than a number and gets 40 width units;
        /// every other id uses 21.
        /// </summary>
        private void InitUnitSpinWidth()
        {
            if(this.menuId == "pipchannel")
            {
                unitSpinWidth = 40;
            }
            else
            {
                unitSpinWidth = 21;
            }
            FSLogger.InfoC($"menuId : {this.menuId}, unitSpinWidth : {unitSpinWidth}");
        }

        public void SetFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(spincontrol);
        }

        /// <summary>
        /// Unsubscribes each handler before disposing the views, then releases the number-key grab
        /// taken in Create.
        /// </summary>
        public override void Dispose()
        {
            CurrentState.UnGrabKey(GrabKeyTypes.Number);
            spinLiner.TouchEvent -= OnSpinLinerTouchEvent;
            Avocd.screenScaleChanged -= OnAvocdOnScreenScaleChanged;
            spincontrol.ValueChangedEvent -= OnSpinValueChanged;
            spincontrol.KeyEvent -= OnSpinKeyEvent;
            spincontrol.TouchEvent -= OnSpinTouchEvent;
            spincontrol.FocusGained -= OnSpinFocusGained;
            EraseUtil.DisposeAndEraseComponent(ref spincontrol);
            EraseUtil.DisposeAndEraseLayout(ref spinLiner);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);
            base.Dispose();
        }

        /// <summary>
        /// Starts from no limits flagged, 0 to 999999 and length 255, then overrides these by
        /// menuId; an id with no branch gets the wide default range at the end.
        /// </summary>
        private void InitMinMaxValue()
        {
            MinMaxValue = new MIN_MAX_VALUE();
            MinMaxValue.minMaxValueNeed = false;
            MinMaxValue.minValueNeed = false;
            MinMaxValue.maxValueNeed = false;
            MinMaxValue.minValue = 0;

            MinMaxValue.maxValue = 999999;
            MinMaxValue.maxLength = 255;

            // For cable start and stop frequency, the range depends on the country setting, and
            // each end is then narrowed by the other end's stored value.
            if (this.menuId == "StartFrequency" || this.menuId == "StopFrequency")
            {
                MinMaxValue.minMaxValueNeed = true;

                int countrycode = -1;
                // If the lookup leaves countrycode at -1 or any value other than the two listed,
                // the general cable range is used.
                Tizen.TV.System.Information.SystemSettings.GetValueInt(Tizen.TV.System.Information.SystemSettingsKey.LocationCountry, out countrycode);

                if (countrycode == (int)Tizen.TV.System.Information.CountryCode.CHINA || countrycode == (int)Tizen.TV.System.Information.CountryCode.HONGKONG)
                {
                    MinMaxValue.minValue = SPINUIDEFINE.CABLE_OPTION_MIN_FREQ_CHINA;
                    MinMaxValue.maxValue = SPINUIDEFINE.CABLE_OPTION_MAX_FREQ_CHINA;
                }
                else
                {
                    MinMaxValue.minValue = SPINUIDEFINE.CABLE_OPTION_MIN_FREQ;
                    MinMaxValue.maxValue = SPINUIDEFINE.CABLE_OPTION_MAX_FREQ;
                }

                // Six digits plus 4, giving a length of 10.
                MinMaxValue.maxLength = SPINUIDEFINE.CABLE_OPTION_DIGIT_MAX_LENGTH + 4;

                string strVal = string.Empty, strLang = string.Empty;

                if(this.menuId == "StartFrequency")
                {
                    // The stored stop frequency caps the start. For example, stored "500000 x"
                    // splits to the token "500000", which lies inside 47000..890000, so maxValue
                    // becomes 500000.
                    DataProvider.GetInstance().GetItemValue("StopFrequency", ref strVal, ref strLang);
                    FSLogger.InfoC("value = %s1 ", strVal);

                    // A stored value containing '-' leaves the range unchanged.
                    if (!strVal.Contains('-'))
                    {
                        string[] valueToken = strVal.Split(' ');
                        int frequencyVal = int.Parse(valueToken[0], CultureInfo.InvariantCulture);

                        if ((frequencyVal >= MinMaxValue.minValue) && (frequencyVal <= MinMaxValue.maxValue))
                        {
                            MinMaxValue.maxValue = frequencyVal;
                        }
                    }
                }
                else if(this.menuId == "StopFrequency")
                {
                    // Mirror case: a stored start frequency inside the range becomes the new
                    // minimum for the stop frequency.
                    DataProvider.GetInstance().GetItemValue("StartFrequency", ref strVal, ref strLang);
                    FSLogger.InfoC("value = %s1 ", strVal);

                    if (!strVal.Contains('-'))
                    {
                        string[] valueToken = strVal.Split(' ');

                        int frequencyVal = int.Parse(valueToken[0], CultureInfo.InvariantCulture);

                        if ((frequencyVal >= MinMaxValue.minValue) && (frequencyVal <= MinMaxValue.maxValue))
                        {
                            MinMaxValue.minValue = frequencyVal;
                        }
                    }
                }

                FSLogger.InfoC($"{this.menuId} min value {MinMaxValue.minValue} max value {MinMaxValue.maxValue}");
            }
            else if(this.menuId == "SymbolRate")
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = SPINUIDEFINE.CABLE_OPTION_MIN_RATE;
                MinMaxValue.maxValue = SPINUIDEFINE.CABLE_OPTION_MAX_RATE;
                // Four digits plus 5, giving a length of 9.
                MinMaxValue.maxLength = SPINUIDEFINE.CABLE_OPTION_RATE_DIGIT_MAX_LENGTH + 5;
            }
            else if(this.menuId == "satcr-slot-number-slot1" || this.menuId == "satcr-slot-number-slot2")
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = SPINUIDEFINE.SATCR_MIN_SLOT_NUMBER;
                MinMaxValue.maxValue = SPINUIDEFINE.SATCR_MAX_SLOT_NUMBER;
                MinMaxValue.maxLength = 1;
            }
            else if(this.menuId == "satcr-slot-frequency-slot1" || this.menuId == "satcr-slot-frequency-slot2")
            {
                // Only the maxValueNeed flag is raised here, and the range stays at the initial 0
                // to 999999.
                MinMaxValue.minMaxValueNeed = false;
                MinMaxValue.minValueNeed = false;
                MinMaxValue.maxValueNeed = true;
                MinMaxValue.maxLength = SPINUIDEFINE.CONTROL_POPUP_DIGIT_MAX_LENGTH;
            }
            else if(this.menuId == "unicable2-slot-number-slot1" || this.menuId == "unicable2-slot-number-slot2")
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = SPINUIDEFINE.SATCR_MIN_SLOT_NUMBER;
                MinMaxValue.maxValue = SPINUIDEFINE.SATCR_MAX_SLOT_NUMBER_UNICABLE_II;
                MinMaxValue.maxLength = 2;
            }
            else if (this.menuId == "usermode-step-size")
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = SPINUIDEFINE.MIN_STEP_SIZE;
                MinMaxValue.maxValue = SPINUIDEFINE.MAX_STEP_SIZE;
                MinMaxValue.maxLength = SPINUIDEFINE.MAX_STEP_LENGTH;
            }
            else if (this.menuId == "user-defined-transponder-frequency")
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = SPINUIDEFINE.USER_DEFINED_TRANSPONDER_MIN_FREQUENCY;
                MinMaxValue.maxValue = SPINUIDEFINE.USER_DEFINED_TRANSPONDER_MAX_FREQUENCY;
                MinMaxValue.maxLength = SPINUIDEFINE.USER_DEFINED_TRANSPONDER_FREQUENCY_MAX_LENGTH + 4;
            }
            else if (this.menuId == "lower-lnb-oscillators" ||this.menuId == "upper-lnb-oscillators" || this.menuId == "one-lnb-oscillators")
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = 0;
                MinMaxValue.maxValue = 14900;
                MinMaxValue.maxLength = 5;
            }
            else if (this.menuId == "ewbs-postal-code")
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = 0;
                MinMaxValue.maxValue = 99999;
                MinMaxValue.maxLength = 5;
            }
            else if (this.menuId == "temperature-control")
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = 75;
                MinMaxValue.maxValue = 124;
                MinMaxValue.maxLength = 3;
            }
            else if (this.menuId == "power-on-delay")
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = 0;
                MinMaxValue.maxValue = 50;
                MinMaxValue.maxLength = 2;
            }
            else if (this.menuId == "repeat-interval")
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = 0.5;
                MinMaxValue.maxValue = 8;
                MinMaxValue.maxLength = 3;
            }
            else if (this.menuId == "flip-device-id" && Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/iwb_support"))
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = 0;
                MinMaxValue.maxValue = 255;
                MinMaxValue.maxLength = 3;
            }
            else if(this.menuId == "voiceguide_speed_preset_enable" || this.menuId == "voiceguide_pitch_preset_enable")
            {
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = 1;
                MinMaxValue.maxValue = 8;
                MinMaxValue.maxLength = 1;
            }
            else
            {
                // Any unlisted id gets a range of ±9999999 with a length of 12.
                FSLogger.InfoC("default");
                MinMaxValue.minMaxValueNeed = true;
                MinMaxValue.minValue = -9999999;
                MinMaxValue.maxValue = 9999999;
                MinMaxValue.maxLength = 12;
            }
        }

        /// <summary>
        /// Reads the stored value for menuId and sets up the spinner from it. The value is expected
        /// as "number" or "number unit"; any other token count only logs an error and leaves the
        /// spinner at its default.
        /// </summary>
        private void InitSpinValue()
        {
            string value = string.Empty, lang = string.Empty;
            DataProvider.GetInstance().GetItemValue(this.menuId, ref value, ref lang);
            FSLogger.InfoC("menuId " + this.menuId + " , strValue = " +  value);

            if (this.menuId == "pipchannel")
            {
                // pipchannel shows the provider's text as-is and sets no numeric value, so
                // oldValue, newValue and spinUnit stay unset for it.
                spincontrol.TextStringList = new List<string>{value};
            }
            else
            {
                // For example, "474000 x" gives oldValue and newValue "474000" and spinUnit "x",
                // while "12" gives the number with an empty unit.
                string[] valueToken = value.Split(' ');
                if (valueToken.Length < 1 || valueToken.Length > 2)
                {
                    FSLogger.Error("invalid value format");
                }
                else
                {
                    if (valueToken.Length == 1)
                    {
                        oldValue = valueToken[0];
                        newValue = valueToken[0];
                        spinUnit = "";
                    }
                    else
                    {
                        oldValue = valueToken[0];
                        newValue = valueToken[0];
                        spinUnit = valueToken[1];
                    }
                    // A '-' that is not part of a valid number marks a value that is not set, so
                    // the spinner starts at the range minimum.
                    if (newValue.Contains('-') && !int.TryParse(newValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
                    {
                        // For example, "-" or "--" becomes the minimum, while "-5" parses and is
                        // kept.
                        newValue = MinMaxValue.minValue.ToString();
                    }
                    FSLogger.InfoC("newValue = %s1 ", newValue);

                    try
                    {
                        spincontrol.CurrentValue = int.Parse(newValue, CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        FSLogger.InfoC("set value to default min value");
                        // An unparseable value falls back to the minimum, truncated to an integer
                        // as for spincontrol.MinValue.
                        newValue = ((int)MinMaxValue.minValue).ToString(CultureInfo.InvariantCulture);
                        // Whatever value the spinner ends up holding, oldValue still holds the raw
                        // stored token, so an untouched confirm after this fallback can report a
                        // change.
                        spincontrol.CurrentValue = int.Parse(newValue, CultureInfo.InvariantCulture);
                    }
                }
            }
        }
        /// <summary>
        /// Computes a touch-area offset from the screen scale percentage. The factor is half of (1
        /// − scale/100). For example, scale 80 and a 100-pixel width give 0.1 and an offset of 10,
        /// passed as (-10, 10, 10, -10) for width. At scale 100 every offset is 0.
        /// </summary>
        private void UpdateSpinOffset()
        {
            int screenScale;
            Avocd.AvocGetScale(out screenScale);
            FSLogger.InfoC("Screen Scale: %d1", screenScale);

            int width = DisplayMetrics.Instance.UnitToPixel(unitSpinWidth);
            int height = DisplayMetrics.Instance.UnitToPixel(unitSpinHeight);
            float scale = (1f - screenScale / 100f) / 2f;
            int widthOffset = (int)( width * scale );
            int heightOffset = (int)( height * scale );
            spincontrol.TouchAreaOffset= new Offset(-widthOffset, widthOffset,
                    heightOffset, -heightOffset);
        }

        private void OnAvocdOnScreenScaleChanged(object sender, AvocScreenScaleChangedEventArgs e)
        {
            UpdateSpinOffset();
        }

        private void OnSpinValueChanged(object sender, SpinControlBase.ValueChangedArgs e)
        {
            if(sender is SpinControlV)
            {
                // Keeps newValue as the spinner's integer in text form, so OnClick reports what is
                // on screen.
                newValue = e.CurrentValue.ToString();
            }
        }

        /// <summary>
        /// Handles key-down on the spinner only. Key-up events and other sources return false.
        /// </summary>
        private bool OnSpinKeyEvent(object source, View.KeyEventArgs e)
        {
            if(source is SpinControlV && e.Key.State == Key.StateType.Down)
            {
                FSLogger.InfoC("menuId " + this.menuId);
                // For these ids the data provider owns the value: each Up or Down is written
                // through and the result is read back for display, and closing commits the stored
                // value to the page rather than calling OnClick.
                if(this.menuId == "pipchannel" || this.menuId == "lower-lnb-oscillators" || this.menuId == "upper-lnb-oscillators" || this.menuId == "satcr-slot-frequency-slot1" || this.menuId == "satcr-slot-frequency-slot2")
                {
                    FSLogger.InfoC("KeyPressedName " + e.Key.KeyPressedName);
                    if(e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Return")
                    {
                        string parentitemid = "";
                        // The parent id is fetched before hiding so the in-memory item, the stack
                        // page and the lazy page-data update can all be pointed at it.
                        DataProvider.GetInstance().GetParentItemID(this.menuId, ref parentitemid);

                        OnHide();

                        DataManager.GetInstance().UpdateItemInMemory(this.menuId, parentitemid, UpdateItemType.UpdateValue);
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.UpdateItemInStackPage, this.menuId, parentitemid);

                        LazyDataCommandTask.InsertDataUpdateCommand(new DataCommandArgs(DataCommand.UpdatePageData, parentitemid));
                        return true;
                    }

                    if(e.Key.KeyPressedName == "Up" || e.Key.KeyPressedName == "Down")
                    {
                        AudioFeedbackUtil.PlaySoundForNavigation();
                        // The key name itself is passed as the new value, so the provider performs
                        // the step and the text is reread afterwards.
                        DataProvider.GetInstance().SetItemValue(this.menuId, e.Key.KeyPressedName, false);
                        string value = string.Empty, lang = string.Empty;
                        DataProvider.GetInstance().GetItemValue(this.menuId, ref value, ref lang);
                        FSLogger.InfoC("value = %s1 ",  value);

                        if(this.menuId == "lower-lnb-oscillators" || this.menuId=="upper-lnb-oscillators" || this.menuId == "satcr-slot-frequency-slot1" || this.menuId == "satcr-slot-frequency-slot2")
                        {
                            // Frequency ids come back as "number unit", and only the number is
                            // displayed. pipchannel text is displayed whole.
                            string[] valueToken = value.Split(' ');

                            if (valueToken.Length < 1 || valueToken.Length > 2)
                            {
                                FSLogger.Error("invalid value format");
                            }
                            else
                            {
                                value = valueToken[0];
                                FSLogger.InfoC("checked value = %s1 ", value);
                            }
                        }

                        spincontrol.TextStringList = new List<string>{value};

                        return true;
                    }
                    // Other keys are left unhandled for these ids, so number keys and the rest
                    // reach default processing.
                    return false;
                }
                if(e.Key.KeyPressedName == "XF86Back")
                {
                    // For continuity ids, the first Back only closes an open numpad and a later
                    // Back closes the popup.
                    if (valueContinuityList.Contains(this.menuId)
                         && DeepLinkUtil.IsNumpadVisible())
                    {
                        DeepLinkUtil.HideNumPad();
                    }
                    else
                    {
                        OnHide();
                    }
                    return true;
                }
                else if(e.Key.KeyPressedName == "Return")
                {
                    FSLogger.InfoC("old =" + this.oldValue + ", new =" + this.newValue);
                    // For example, moving from loaded "5" to 6 sends "6 unit" with true. With an
                    // empty unit the string ends in a space, as in "6 ".
                    OnClick(this.newValue+" " + this.spinUnit, this.newValue != this.oldValue);
                    return true;

                }
            }
            return false;
        }

        /// <summary>
        /// A primary press released within GUIConfig.longPressedTime counts as a tap and confirms
        /// like Return. A longer hold returns false.
        /// </summary>
        private bool OnSpinTouchEvent(object source, View.TouchEventArgs e)
        {
            if(source is SpinControlV && e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if(e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if(e.Touch.GetState(0) == PointStateType.Up)
                {
                    if(e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                    {
                        FSLogger.InfoC("old =" + this.oldValue + ", new =" + this.newValue);
                        OnClick(this.newValue+" " + this.spinUnit, this.newValue != this.oldValue);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the numpad on focus for continuity ids, unless it is already visible.
        /// </summary>
        private void OnSpinFocusGained(object sender, EventArgs e)
        {
            if (valueContinuityList.Contains(this.menuId)
                && !DeepLinkUtil.IsNumpadVisible())
            {
                DeepLinkUtil.ShowNumPad();
            }
        }

        /// <summary>
        /// A short primary tap that reaches the component itself closes the popup. Touches on the
        /// strip never get here, because its handler consumes them.
        /// </summary>
        protected override bool OnComponentTouchEvent(object source, View.TouchEventArgs e)
        {
            if(e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if(e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if(e.Touch.GetState(0) == PointStateType.Up)
                {
                    if(e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                    {
                        OnHide?.Invoke();
                        return true;
                    }
                }
            }

            return false;
        }
        private bool OnSpinLinerTouchEvent(object source, View.TouchEventArgs e)
        {
            // Always true, so every touch on the strip counts as handled.
            return true;
        }
        /// <summary>
        /// Type tag for this sub-popup kind.
        /// </summary>
        public override string GetSubType()
        {
            return "Spin";
        }
    }
}
