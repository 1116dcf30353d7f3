using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The state side of TextItem: the style type named by the style name, the focused / selected /
    /// enabled state changes (background image, text styles, motions) and the animation players.
    /// </summary>
    public partial class TextItem
    {
        /// <summary>The type whose name ends the style name (e.g. "..._WhiteSingleline01_Expand"); None when none does.</summary>
        private TypeState StyleTypeState()
        {
            string style = StyleName;
            TypeState found = TypeState.None;
            if (style == null)
            {
                return found;
            }
            int foundLength = 0;
            foreach (TypeState type in Enum.GetValues(typeof(TypeState)))
            {
                string name = type.ToString();
                if (type != TypeState.None && name.Length > foundLength && style.EndsWith(name, StringComparison.Ordinal))
                {
                    found = type;
                    foundLength = name.Length;
                }
            }
            return found;
        }

        /// <summary>The state whose background and text style show now: selected before focused before normal.</summary>
        private CurrentState StateNow()
        {
            return isSelected ? CurrentState.Selected : isFocused ? CurrentState.Focused : CurrentState.Normal;
        }

        /// <summary>The state name the text styles are kept under.</summary>
        private string TextStyleState()
        {
            if (!isEnabled)
            {
                return isFocused ? "DisableFocused" : "Disable";
            }
            return StateNow().ToString();
        }

        private void UpdateFocusedState()
        {
            UpdateStateViews();
            if (isFocused)
            {
                focusInAni?.Play();
            }
            else
            {
                focusOutAni?.Play();
            }
        }

        private void UpdateSelectedState()
        {
            UpdateStateViews();
            if (isSelected)
            {
                selectedInAni?.Play();
            }
            else
            {
                selectedOutAni?.Play();
            }
        }

        private void UpdateEnabledState()
        {
            UpdateStateViews();
            if (isEnabled)
            {
                dimOutAni?.Play();
            }
            else
            {
                dimInAni?.Play();
            }
        }

        private void UpdateStateViews()
        {
            UpdateBGImage(StateNow());
            if (textItemAttrs == null)
            {
                return;
            }
            if (mainText != null && textItemAttrs.mainTextStyle != null)
            {
                ApplyMainTextWithStyle();
            }
            if (subText1 != null && textItemAttrs.subText1Style != null)
            {
                ApplySubText1WithStyle();
            }
            if (subText2 != null && textItemAttrs.subText2Style != null)
            {
                ApplySubText2WithStyle();
            }
            if (iconText != null && textItemAttrs.iconTextStyle != null)
            {
                ApplyIconTextWithStyle();
            }
        }

        private TextAttributes TextStyleAttributes(string style)
        {
            bool enlarge = textItemAttrs.enlargeState ?? AccessibilityManager.Instance.Enlarge;
            bool highContrast = textItemAttrs.highContrastState ?? AccessibilityManager.Instance.HighContrast;
            return FontStyle.GetAttribute(style, TextStyleState(), enlarge, EnlargeType, highContrast);
        }

        private void ApplyMainTextWithStyle()
        {
            ApplyAttributes(mainText, TextStyleAttributes(textItemAttrs.mainTextStyle));
        }

        private void ApplySubText1WithStyle()
        {
            ApplyAttributes(subText1, TextStyleAttributes(textItemAttrs.subText1Style));
        }

        private void ApplySubText2WithStyle()
        {
            ApplyAttributes(subText2, TextStyleAttributes(textItemAttrs.subText2Style));
        }

        private void ApplyIconTextWithStyle()
        {
            ApplyAttributes(iconText, TextStyleAttributes(textItemAttrs.iconTextStyle));
        }

        /// <summary>Creates the motion players and gives them the durations of the attributes.</summary>
        private void ApplyAnimation()
        {
            InitializeAnimation();
            AnimationAttributes ani = textItemAttrs?.AnimationAttrs;
            if (ani == null)
            {
                return;
            }
            if (ani.FocusedInScaleDuration != null)
            {
                focusInAni.Duration = (int)ani.FocusedInScaleDuration.Value;
            }
            if (ani.FocusedOutScaleDuration != null)
            {
                focusOutAni.Duration = (int)ani.FocusedOutScaleDuration.Value;
            }
            if (ani.SelectedDurationFirst != null)
            {
                selectedInAni.Duration = (int)ani.SelectedDurationFirst.Value;
                selectedOutAni.Duration = (int)ani.SelectedDurationFirst.Value;
            }
        }

        /// <summary>Once the focus-out motion is over, the main text stops or keeps scrolling by the new state.</summary>
        private void OnFocusOutAniFinished(object sender, EventArgs e)
        {
            UpdateMainTextScroll();
        }
    }

    public partial class Slider
    {
        /// <summary>The number of frames in an image list (0 for none).</summary>
        private static int Count(string[] images)
        {
            return images == null ? 0 : images.Length;
        }
    }
}
