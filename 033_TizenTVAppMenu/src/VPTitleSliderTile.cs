/*
 * Drives a horizontal slider tile that edits a numeric menu value, holding it in the FLUX slider
 * as hundredths of the model value. UpdateView pushes step, range and value from the
 * TitleSliderTileUIJson into the slider and marks those changes so OnSliderValueChanged can tell
 * them from key edits. Key edits come from Left/Right or the panel brightness keys through OnKey,
 * optionally gated by a PIN popup on the first change per focus. Each forwarded change is sent as
 * SetSliderValue at once, while the database write and SyncSliderValue event wait until focus or
 * hover leaves.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPTitleSliderTile : VPTextTileComplexDoubleLine
    {
        /// <summary>
        /// Set by any slider value change and cleared by SyncSliderValue, so the deferred database
        /// write happens once per batch of changes and not at all when nothing moved.
        /// </summary>
        private bool changeSliderValueFlag = false;
        private BasicSliderH sliderH;
        /// <summary>
        /// True while the next ValueChangedEvent is expected to come from UpdateView itself rather
        /// than from a key press.
        /// </summary>
        private bool sliderValueChangedByUpdate;

        /// <summary>
        /// Marks the one menu whose value label is treated as text; it gets direction-dependent
        /// alignment instead of a fixed Begin.
        /// </summary>
        private bool isTextValue
        {
            get
            {
                return TileViewModel?.MenuID == "repeat-interval";
            }
        }

        protected override void CreateView()
        {
            GUIUtil.PrepareForSlider();
            base.CreateView();

            textTileComplex.HoverEvent += OnTextTileComplexHoverEvent;

            // The slider element is looked up once and cached; UpdateDisplayValue repeats the
            // lookup if it is still missing.
            if (sliderH == null && textTileComplex != null)
            {
                BasicSliderH target = textTileComplex.GetElement("Slider") as BasicSliderH;
                if (target != null)
                    sliderH = target;
            }

            if (sliderH != null)
            {
                sliderH.ValueChangedEvent += OnSliderValueChanged;
            }
        }

        protected override void SetSliderProperty()
        {
            // UpdateView runs first so range, step and value are set before the slider layout
            // below is styled.
            UpdateView();
            BasicSliderH target = textTileComplex.GetElement("Slider") as BasicSliderH;
            if (target == null)
            {
                FSLogger.Error("sliderH null");
                return;
            }

            int textBoxWidth = 10;
            int itemGap = 1;

            if(TileViewModel.MenuID == "repeat-interval")
            {
                textBoxWidth = 22;
                itemGap = 1;
            }

            target.ThemeColor["CurrentBarColorInternal"].ColorPreset = "CP_Point3100";

            TextBox leftTextBox = target.GetElement("TitlePlus") as TextBox;
            if (leftTextBox != null)
            {
                leftTextBox.UnitSize = new UnitSize(textBoxWidth, 5);
                leftTextBox.TextEnlargeEnabled = false;
                leftTextBox.MatchSystemLanguageDirection = false;
                FontUtil.SetProperty(leftTextBox, FontUtil.FontType.ValueTextTile, TileViewModel.MenuID, true);
                // Textual values align to the reading start, Begin in left-to-right and End
                // otherwise, while numbers stay at Begin; UpdateView reapplies the same rule on
                // each update.
                if(isTextValue == true)
                {
                    leftTextBox.HorizontalAlign = (CurrentState.CurrentUIDirection == UIDirection.LeftToRight) ? HorizontalAlignment.Begin : HorizontalAlignment.End;
                }
                else
                {
                    leftTextBox.HorizontalAlign = HorizontalAlignment.Begin;
                }
                leftTextBox.VerticalAlign = VerticalAlignment.Center;
            }
            target.TrackPreset = "I_BarH_BG_Setting";

            target.TitleFrontVisibility = true;
            target.TitleBackVisibility = false;
            target.MinusIndicatorVisibility = false;
            target.PlusIndicatorVisibility = false;
            target.RootLayoutItemGap = itemGap;
            textTileComplex.SliderVisibility = true;
        }

        protected override void UpdateView()
        {
            base.UpdateView();

            // Model values are doubles multiplied by 100 and cast to int, so MinValue 0, MaxValue
            // 1 and StepValue 0.01 become 0, 100 and 1, and a value string of 0.5 becomes 50.
            int sliderMinValue = (int)((TileViewModel.UIJson as TitleSliderTileUIJson)?.MinValue * 100);
            int sliderMaxValue = (int)((TileViewModel.UIJson as TitleSliderTileUIJson)?.MaxValue * 100);
            int sliderStep = (int)((TileViewModel.UIJson as TitleSliderTileUIJson)?.StepValue * 100);

            // The value string is parsed with the current culture; if parsing fails the error is
            // logged and 0 is used.
            int sliderValue = 0;
            try{
                sliderValue = (int)(double.Parse((TileViewModel.UIJson as TitleSliderTileUIJson)?.Value, CurrentState.CurrentCultureInfo) * 100);
            }catch(Exception e){
                FSLogger.ErrorC("%s1", e.Message);
            }

            FSLogger.InfoC("MinValue: %d1, MaxValue: %d2, StepValue: %d3, ItemValue: %d4", sliderMinValue, sliderMaxValue, sliderStep, sliderValue);

            // step size should be applied prior to minimum and maximum value.
            // when the maximum value is changed in FLUX, value validation is check
            // before changing the step first, there may be FLUX application crash.
            FluxExternal.UpdateStep(textTileComplex, sliderStep);
            // The non-short-circuit | runs both the minimum and maximum updates even when the
            // first reports a change. If either bound changed, the value is assigned directly and
            // the update flag is always set; otherwise the flag is set only when the value will
            // actually differ.
            if (FluxExternal.UpdateMinValue(textTileComplex, sliderMinValue) | FluxExternal.UpdateMaxValue(textTileComplex, sliderMaxValue))
            {
                sliderValueChangedByUpdate = true;
                textTileComplex.SliderCurrentValue = sliderValue;
            }
            else
            {
                if(textTileComplex.SliderCurrentValue != sliderValue)
                {
                    sliderValueChangedByUpdate = true;
                }
                FluxExternal.UpdateCurrentValue(textTileComplex, sliderValue);
            }

            UpdateDisplayValue();

            TextBox leftTextBox = sliderH.GetElement("TitlePlus") as TextBox;
            if(leftTextBox != null)
            {
                if(isTextValue == true)
                {
                    leftTextBox.HorizontalAlign = (CurrentState.CurrentUIDirection == UIDirection.LeftToRight) ? HorizontalAlignment.Begin : HorizontalAlignment.End;
                }
                else
                {
                    leftTextBox.HorizontalAlign = HorizontalAlignment.Begin;
                }
            }

            sliderH?.UpdateLayout();
        }

        protected override void DestroyView()
        {
            // Both handlers are detached before the base teardown, and the cached slider reference
            // is dropped.
            if (sliderH != null)
            {
                sliderH.ValueChangedEvent -= OnSliderValueChanged;
                sliderH = null;
            }

            textTileComplex.HoverEvent -= OnTextTileComplexHoverEvent;
            base.DestroyView();
        }

        /// <summary>
        /// True until a key first changes the value during a focus period; OnKey asks for a PIN
        /// only while it is set, and OnUnfocused resets it after committing pending changes.
        /// </summary>
        private bool sliderFirstChangeFlag = true;
        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            // While the brightness tile is focused the brightness keys are grabbed, so their
            // presses reach OnKey as slider steps; OnUnfocused releases them.
            if (TileViewModel.MenuID == "brightness")
            {
                CurrentState.GrabKey(GrabKeyTypes.BrightnessKey);
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            SyncSliderValue();
            sliderFirstChangeFlag = true;
            if (TileViewModel.MenuID == "brightness")
            {
                CurrentState.UnGrabKey(GrabKeyTypes.BrightnessKey);
            }
        }

        public override bool OnKey(Key key)
        {
            // For a disabled tile, Left and Right raise the provider's disable message as a popup;
            // every key then returns false, leaving it unhandled here.
            if (!TileViewModel.UIJson.Enable)
            {
                if (key.KeyPressedName == "Left" || key.KeyPressedName == "Right")
                {
                    FSLogger.InfoC("Error! [%s1] is disabled!", TileViewModel.MenuID);
                    bool immediate = false;
                    string strMessage = string.Empty;
                    Singleton<DataProvider>.GetInstance().GetItemDisableText(TileViewModel.MenuID, ref strMessage, ref immediate);
                    FSLogger.InfoC("strMessage[%s1] ", strMessage);
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new object[] { PopupGUIUtil.GetDisablePopupAttributes(immediate, strMessage) });
                }

                return false;
            }

            string keyName = key.KeyPressedName;

            bool needShowPinPopup = Singleton<DataManager>.GetInstance().GetItemPinFlag(TileViewModel.MenuID);
            FSLogger.InfoC($"needShowPinPopup: {needShowPinPopup},sliderFirstChangeFlag: {sliderFirstChangeFlag}");
            // Only the first step after focusing can require a PIN. The key is consumed while the
            // popup is shown, and DoSelectAction closes it and replays the captured key name as a
            // step.
            if (needShowPinPopup && sliderFirstChangeFlag)
            {
                ButtonSelectHandler SelectPinSuccess = () =>
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup, new object[] { true });
                    DoAfterCheckPin(keyName);
                };
                Dictionary<PopupHandlerType, ButtonSelectHandler> dicPopupButtonHandler = new Dictionary<PopupHandlerType, ButtonSelectHandler>()
                {
                    {PopupHandlerType.DoSelectAction, SelectPinSuccess}
                };
                PopupAttributes attributes = PopupGUIUtil.GetEnterPinPopupAttributes(dicPopupButtonHandler, TileViewModel.MenuID);
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new ViewEventArgs(new object[] { attributes, false }));
                return true;
            }

            return DoAfterCheckPin(keyName);
        }

        private bool DoAfterCheckPin(string keyName)
        {
            FSLogger.Info("keyName : " + keyName);

            // Left and Right record recent use of this menu and hide the Ris view; the brightness
            // keys skip both.
            if (keyName == "Left" || keyName == "Right")
            {
                Singleton<RecentDataManager>.GetInstance().UpdateRecentDataList(TileViewModel.MenuID);
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HideRis, null);
            }

            if (keyName == "Left" || keyName == "XF86PanelBrightnessDown")
            {
                // At the limit the key is still consumed, but nothing changes, no sound plays and
                // the PIN flag is kept. Example: current 50 with step 1 moves to 49.
                if (textTileComplex.SliderCurrentValue == textTileComplex.SliderMinValue)
                    return true;
                AudioFeedbackUtil.PlaySoundForNavigation();
                FluxExternal.UpdateCurrentValue(textTileComplex, textTileComplex.SliderCurrentValue - textTileComplex.SliderStep);
                sliderFirstChangeFlag = false;
                return true;
            }
            else if (keyName == "Right" || keyName == "XF86PanelBrightnessUp")
            {
                if (textTileComplex.SliderCurrentValue == textTileComplex.SliderMaxValue)
                    return true;
                AudioFeedbackUtil.PlaySoundForNavigation();
                FluxExternal.UpdateCurrentValue(textTileComplex, textTileComplex.SliderCurrentValue + textTileComplex.SliderStep);
                sliderFirstChangeFlag = false;
                return true;
            }
            return false;
        }

        private void OnSliderValueChanged(object sender, BasicSliderH.ValueChangedArgs e)
        {
            // Every value change, whether from a key or from UpdateView, marks a pending database
            // sync.
            if (!changeSliderValueFlag)
            {
                changeSliderValueFlag = true;
            }

            int sliderValue = 0;
            try
            {
                sliderValue = (int)(double.Parse((TileViewModel.UIJson as TitleSliderTileUIJson)?.Value, CurrentState.CurrentCultureInfo) * 100);
            }
            catch(Exception ex)
            {
                FSLogger.ErrorC("%s1", ex.Message);
            }

            // The change is forwarded unless it came from UpdateView and already matches the model
            // value. Example: model 0.5 gives 50, so an update-driven change to 50 is not sent,
            // but a key press from 50 to 51 sends 0.51.
            if (!sliderValueChangedByUpdate || textTileComplex.SliderCurrentValue != sliderValue)
            {
                Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetSliderValue, new object[] { TileViewModel.MenuID, (textTileComplex.SliderCurrentValue / 100.0).ToString(CurrentState.CurrentCultureInfo) , false });
            }

            if (sliderValueChangedByUpdate)
            {
                sliderValueChangedByUpdate = false;
            }

            FSLogger.InfoC("OnSliderValueChanged SliderCurrentValue: %d1", textTileComplex.SliderCurrentValue);
            UpdateDisplayValue();
        }

        private bool OnTextTileComplexHoverEvent(object source, View.HoverEventArgs e)
        {
            // A leaving or interrupted first pointer commits pending changes as losing focus does;
            // the event is never marked handled.
            if (e.Hover.GetState(0) == PointStateType.Leave || e.Hover.GetState(0) == PointStateType.Interrupted)
            {
                SyncSliderValue();
                return false;
            }
            return false;
        }

        private void SyncSliderValue()
        {
            // Clearing the flag before writing keeps repeated leave or unfocus events from writing
            // the same value twice.
            if (!changeSliderValueFlag)
            {
                return;
            }

            changeSliderValueFlag = false;

            UpdateSliderValueInDB();
            Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SyncSliderValue, new object[] { TileViewModel.MenuID });
        }

        private void UpdateSliderValueInDB()
        {
            FSLogger.InfoC("update DB value to %d1", textTileComplex.SliderCurrentValue);
            // The stored value is the slider integer divided by 100 and formatted in the current
            // culture, so 51 is stored as 0.51 or 0,51 depending on the decimal separator.
            Singleton.Resolve<DataDBCache>().UpdateItemValue(TileViewModel.MenuID, (textTileComplex.SliderCurrentValue / 100.0).ToString(CurrentState.CurrentCultureInfo), true, "");
        }

        private void UpdateDisplayValue()
        {
            // If the slider is still unknown it is looked up again; with no tile or no slider
            // element the label is left untouched.
            if (sliderH == null)
            {
                if (textTileComplex != null)
                {
                    BasicSliderH target = textTileComplex.GetElement("Slider") as BasicSliderH;
                    if (target != null)
                        sliderH = target;
                    else
                        return;
                }
                else
                    return;
            }

            double currentValue = (textTileComplex.SliderCurrentValue / 100.0);
            string strDisplayValue = string.Empty;
            // These menus show a provider-formatted value string in place of the number; all
            // others show the slider value divided by 100, so 51 appears as 0.51.
            if ((TileViewModel.MenuID == "repeat-interval") || (TileViewModel.MenuID == "tint") || (TileViewModel.MenuID == "brightness-auto") || (TileViewModel.MenuID == "contrast-auto") || (TileViewModel.MenuID == "color-auto"))
            {
                string strEnableState = string.Empty;
                Singleton<DataProvider>.GetInstance().GetItemValue(TileViewModel.MenuID, ref strDisplayValue, ref strEnableState);
            }
            else
            {
                strDisplayValue = currentValue.ToString();
            }

            FSLogger.InfoC($"{TileViewModel.MenuID} currentValue: {currentValue.ToString()}, displayValue: {strDisplayValue}");

            FluxExternal.UpdateLeftTitle(sliderH, strDisplayValue);
        }
    }
}
