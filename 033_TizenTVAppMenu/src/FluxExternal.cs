/*
 * Extension helpers for FLUX components. One finds a level slider's background image, several
 * switch off named input kinds through a component's InputEnabler, and the rest push a value into
 * a component property. Most of these setters compare first and assign only when the value
 * differs, so repeated refreshes with unchanged data leave the property untouched. UpdateLeftTitle
 * is the one that assigns unconditionally, and the two TextTileComplex min and max setters report
 * whether they changed anything.
 */
using System;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.Menu
{
    internal static class FluxExternal
    {
        /// <summary>
        /// Looks up the element named "Slider" and scans only its direct children, returning the
        /// first ImageBox whose ResourceUrl ends with the level slider background file name. It
        /// returns null when that element is missing or is not a Component, or when no child
        /// matches, so callers must check. A null or empty ResourceUrl is skipped before EndsWith
        /// runs, so such children never throw.
        /// </summary>
        public static ImageBox GetLevelSliderHBGImageBox(this LevelSliderH levelSliderH)
        {
            if (levelSliderH.GetElement("Slider") is Component sliderComp)
            {
                foreach (global::Tizen.NUI.BaseComponents.View child in sliderComp.Children)
                {
                    if (child is ImageBox imageBox && !string.IsNullOrEmpty(imageBox.ResourceUrl) && imageBox.ResourceUrl.EndsWith("i_img_levelslider_bg.svg"))
                    {
                        return imageBox;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Turns off both touch and tap input, while hover and long press stay as they were.
        /// Nothing in this class turns these inputs back on.
        /// </summary>
        public static void DisableTouchAndTap(this Component comp)
        {
            comp.DisableTouch();
            comp.DisableTap();
        }
        /// <summary>
        /// Writes false under the Touch key of the component's InputEnabler; the helpers below do
        /// the same for their own keys.
        /// </summary>
        public static void DisableTouch(this Component comp)
        {
            comp.InputEnabler["Touch"] = false;
        }
        public static void DisableTap(this Component comp)
        {
            comp.InputEnabler["Tap"] = false;
        }
        public static void DisableHover(this Component comp)
        {
            comp.InputEnabler["Hover"] = false;
        }
        public static void DisableTouchLongPress(this Component comp)
        {
            comp.InputEnabler["TouchLongPress"] = false;
        }
        /// <summary>
        /// The comparison lets callers refresh every tile on each update without reassigning an
        /// identical icon path. String inequality compares by value, so passing null when the
        /// property is already null counts as unchanged.
        /// </summary>
        public static void UpdateIconResourceURL(this ButtonBasicIcon button, string imageResource)
        {
            if (button.IconResourceURL != imageResource)
            {
                button.IconResourceURL = imageResource;
            }
        }

        public static void UpdateMainText(this TextTileComplex textTileComplex, string mainText)
        {
            if (textTileComplex.MainText != mainText)
            {
                textTileComplex.MainText = mainText;
            }
        }

        public static void UpdateSubText(this TextTileComplex textTileComplex, string subText)
        {
            if (textTileComplex.SubText != subText)
            {
                textTileComplex.SubText = subText;
            }
        }

        /// <summary>
        /// Returns true only when the minimum actually changed. For example, with a current value
        /// of 0 and an argument of 10, it sets 10 and returns true, and a second call with 10
        /// returns false.
        /// </summary>
        public static bool UpdateMinValue(this TextTileComplex textTileComplex, int minValue)
        {
            if (textTileComplex.SliderMinValue != minValue)
            {
                textTileComplex.SliderMinValue = minValue;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same contract as UpdateMinValue: true means SliderMaxValue was overwritten, and false
        /// means it already held maxValue. Nothing here checks that max stays above min.
        /// </summary>
        public static bool UpdateMaxValue(this TextTileComplex textTileComplex, int maxValue) 
        {
            if (textTileComplex.SliderMaxValue != maxValue)
            {
                textTileComplex.SliderMaxValue = maxValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the min and max helpers, the step and current value setters return nothing, so
        /// callers cannot tell whether a write happened.
        /// </summary>
        public static void UpdateStep(this TextTileComplex textTileComplex, int stepValue) 
        {
            if (textTileComplex.SliderStep != stepValue)
            {
                textTileComplex.SliderStep = stepValue;
            }
        }

        public static void UpdateCurrentValue(this TextTileComplex textTileComplex, int curValue) 
        {
            if (textTileComplex.SliderCurrentValue != curValue)
            {
                textTileComplex.SliderCurrentValue = curValue;
            }
        }

        public static void UpdateMainImageResourceURL(this TextTileComplex textTileComplex, string imageResource)
        {
            if (textTileComplex.MainImageResourceURL != imageResource)
            {
                textTileComplex.MainImageResourceURL = imageResource;
            }
        }

        public static void UpdateCheck(this TextTileComplex textTileComplex, bool check)
        {
            if (textTileComplex.Checked != check)
            {
                textTileComplex.Checked = check;
            }
        }

        public static void UpdateText(this TextBox textBox, string text)
        {
            if (textBox.Text != text)
            {
                textBox.Text = text;
            }
        }
        public static void UpdateText(this TextArea textArea, string text)
        {
            if (textArea.Text != text)
            {
                textArea.Text = text;
            }
        }
        public static void UpdateResourceURL(this ImageBox imageBox, string resource)
        {
            if (imageBox.ResourceUrl != resource)
            {
                imageBox.ResourceUrl = resource;
            }
        }
        /// <summary>
        /// The TextTileSingleLine and TextTileDoubleLine overloads below use the same
        /// compare-then-assign pattern on their own properties.
        /// </summary>
        public static void UpdateChecked(this TextTileSingleLine textTile, bool check)
        {
            if (textTile.Checked != check)
            {
                textTile.Checked = check;
            }
        }
        public static void UpdateMainText(this TextTileSingleLine textTile, string text)
        {
            if (textTile.MainText != text)
            {
                textTile.MainText = text;
            }
        }
        public static void UpdateMainImageResourceURL(this TextTileSingleLine textTile, string imageResource)
        {
            if (textTile.MainImageResourceURL != imageResource)
            {
                textTile.MainImageResourceURL = imageResource;
            }
        }
        public static void UpdateMainText(this TextTileDoubleLine textTile, string text)
        {
            if (textTile.MainText != text)
            {
                textTile.MainText = text;
            }
        }
        public static void UpdateSubText1(this TextTileDoubleLine textTile, string text)
        {
            if (textTile.SubText1 != text)
            {
                textTile.SubText1 = text;
            }
        }
        public static void UpdateMainImageResourceURL(this TextTileDoubleLine textTile, string imageResource)
        {
            if (textTile.MainImageResourceURL != imageResource)
            {
                textTile.MainImageResourceURL = imageResource;
            }
        }
        /// <summary>
        /// Targets PlaneImageResourceURL, the plate's image property, despite the shorter method
        /// name.
        /// </summary>
        public static void UpdateImageResourceURL(this UIPlate uiPlate, string imageResource)
        {
            if (uiPlate.PlaneImageResourceURL != imageResource)
            {
                uiPlate.PlaneImageResourceURL = imageResource;
            }
        }
        /// <summary>
        /// These slider helpers do not check that MinValue stays below MaxValue or that
        /// CurrentValue lies between them; call order is up to the caller.
        /// </summary>
        public static void UpdateMinValue(this BasicSliderH slider, int minValue)
        {
            if (slider.MinValue != minValue)
            {
                slider.MinValue = minValue;
            }
        }

        public static void UpdateMaxValue(this BasicSliderH slider, int maxValue)
        {
            if (slider.MaxValue != maxValue)
            {
                slider.MaxValue = maxValue;
            }
        }

        public static void UpdateStep(this BasicSliderH slider, int stepValue)
        {
            if (slider.Step != stepValue)
            {
                slider.Step = stepValue;
            }
        }

        public static void UpdateCurrentValue(this BasicSliderH slider, int curValue)
        {
            if (slider.CurrentValue != curValue)
            {
                slider.CurrentValue = curValue;
            }
        }

        /// <summary>
        /// Assigns the left title on every call, without the equality check the other helpers use.
        /// </summary>
        public static void UpdateLeftTitle(this BasicSliderH slider, string leftTitle)
        {
            slider.TitleLeft = leftTitle;
        }
        public static void UpdateChecked(this Switch switc, bool check)
        {
            if (switc.Checked != check)
            {
                switc.Checked = check;
            }
        }

        /// <summary>
        /// Both input field helpers guard HintText and IconResourceURL with the same equality
        /// check.
        /// </summary>
        public static void UpdateHintText(this InputFieldWide inputField, string hintText)
        {
            if (inputField.HintText != hintText)
            {
                inputField.HintText = hintText;
            }
        }

        public static void UpdateIconResourceURL(this InputFieldWide inputField, string iconResource)
        {
            if (inputField.IconResourceURL != iconResource)
            {
                inputField.IconResourceURL = iconResource;
            }
        }
    }
}
