/*
 * Merges an incoming Attributes object into the control's stored textItemAttrs, then pushes the
 * stored values onto the child views. Each Update* method copies a field only when the incoming
 * value is non-null, so a null field leaves the current setting in place and partial updates are
 * possible. ApplyAttributes then walks the child views in a fixed order: background, list line,
 * icons, texts, components, check box, and finally animation. The Apply steps read textItemAttrs
 * together with instance state such as isFocused, isSelected, selectedType, mainIconType and the
 * type state from StyleTypeState. Values merged by an Update* call reach the screen only once the
 * matching Apply step reads them.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Utility;

using Log = Tizen.Log;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// TextItem component control
    /// </summary>
    public partial class TextItem : Control
    {
        /// <summary>
        /// Merges only the check box sub-attributes. The stored CheckBoxViewAttrs container is
        /// created on first use, so later merges always have a target. CheckBoxAttrs, Size and
        /// Position are each replaced as a whole when present; a null field keeps the stored value.
        /// If attrs carries no check box block at all, nothing is logged or changed.
        /// </summary>
        private void UpdateComponentsAttrsForCheckBox(Attributes attrs)
        {
            if (attrs.CheckBoxViewAttrs != null)
            {
                if (textItemAttrs.CheckBoxViewAttrs == null)
                {
                    textItemAttrs.CheckBoxViewAttrs = new CheckBoxViewAttributes();
                }

                TNLog.I("Update CheckBox Attributes");
                if(attrs.CheckBoxViewAttrs.CheckBoxAttrs != null)
                {
                    textItemAttrs.CheckBoxViewAttrs.CheckBoxAttrs = attrs.CheckBoxViewAttrs.CheckBoxAttrs;
                }
                if(attrs.CheckBoxViewAttrs.Size != null)
                {
                    textItemAttrs.CheckBoxViewAttrs.Size = attrs.CheckBoxViewAttrs.Size;
                }
                if(attrs.CheckBoxViewAttrs.Position != null)
                {
                    textItemAttrs.CheckBoxViewAttrs.Position = attrs.CheckBoxViewAttrs.Position;
                }
            }
        }

        /// <summary>
        /// Runs the four component merges in a fixed order against the same attrs. Only the check
        /// box merge is in this file.
        /// </summary>
        private void UpdateComponentsAttrs(Attributes attrs)
        {
            UpdateComponentsAttrsForProgressBar(attrs);
            UpdateComponentsAttrsForSwitch(attrs);
            UpdateComponentsAttrsForSlider(attrs);
            UpdateComponentsAttrsForCheckBox(attrs);
        }


        /// <summary>
        /// Reads attrs.AnimationAttrs without a null check, so it relies on its caller,
        /// UpdateAnimationAttrs, having already returned when that block is null. It also creates
        /// textItemAttrs.AnimationAttrs when missing, and the caller's later writes depend on that.
        /// </summary>
        private void UpdateAnimationAttrsForFocus(Attributes attrs)
        {
            if (textItemAttrs.AnimationAttrs == null)
            {
                textItemAttrs.AnimationAttrs = new AnimationAttributes();
            }
            // Focus-in and focus-out durations come first, then the target scale and opacity
            // values. Each is copied on its own, so a caller can change a single duration and keep
            // the rest.
            if (attrs.AnimationAttrs.FocusedInScaleDuration != null)
            {
                textItemAttrs.AnimationAttrs.FocusedInScaleDuration = attrs.AnimationAttrs.FocusedInScaleDuration;
            }
            if (attrs.AnimationAttrs.FocusedInOpacityDuration != null)
            {
                textItemAttrs.AnimationAttrs.FocusedInOpacityDuration = attrs.AnimationAttrs.FocusedInOpacityDuration;
            }
            if (attrs.AnimationAttrs.FocusedOutScaleDuration != null)
            {
                textItemAttrs.AnimationAttrs.FocusedOutScaleDuration = attrs.AnimationAttrs.FocusedOutScaleDuration;
            }
            if (attrs.AnimationAttrs.FocusedOutOpacityDuration != null)
            {
                textItemAttrs.AnimationAttrs.FocusedOutOpacityDuration = attrs.AnimationAttrs.FocusedOutOpacityDuration;
            }

            if (attrs.AnimationAttrs.FocusInScale != null)
            {
                textItemAttrs.AnimationAttrs.FocusInScale = attrs.AnimationAttrs.FocusInScale;
            }
            if (attrs.AnimationAttrs.FocusOutScale != null)
            {
                textItemAttrs.AnimationAttrs.FocusOutScale = attrs.AnimationAttrs.FocusOutScale;
            }
            if (attrs.AnimationAttrs.FocusInOpacity != null)
            {
                textItemAttrs.AnimationAttrs.FocusInOpacity = attrs.AnimationAttrs.FocusInOpacity;
            }
            if (attrs.AnimationAttrs.FocusOutOpacity != null)
            {
                textItemAttrs.AnimationAttrs.FocusOutOpacity = attrs.AnimationAttrs.FocusOutOpacity;
            }
        }

        /// <summary>
        /// Logs before the null check, so the message appears even when attrs holds no animation
        /// block and nothing is merged.
        /// </summary>
        private void UpdateAnimationAttrs(Attributes attrs)
        {
            TNLog.I("Update Animation Attributes");
            if (attrs.AnimationAttrs == null)
            {
                return;
            }

            // Must run before the dim and selected copies below, because it is the step that makes
            // sure textItemAttrs.AnimationAttrs exists. Moving those copies above this call would
            // dereference a null container on the first update.
            UpdateAnimationAttrsForFocus(attrs);

            if (attrs.AnimationAttrs.DimInOpacity != null)
            {
                textItemAttrs.AnimationAttrs.DimInOpacity = attrs.AnimationAttrs.DimInOpacity;
            }
            if (attrs.AnimationAttrs.DimOutOpacity != null)
            {
                textItemAttrs.AnimationAttrs.DimOutOpacity = attrs.AnimationAttrs.DimOutOpacity;
            }

            // Selection uses two phases, first and second, each with its own duration and scale,
            // plus in/out opacity and horizontal offsets. All of them are merged field by field.
            if (attrs.AnimationAttrs.SelectedDurationFirst != null)
            {
                textItemAttrs.AnimationAttrs.SelectedDurationFirst = attrs.AnimationAttrs.SelectedDurationFirst;
            }
            if (attrs.AnimationAttrs.SelectedDurationSecond != null)
            {
                textItemAttrs.AnimationAttrs.SelectedDurationSecond = attrs.AnimationAttrs.SelectedDurationSecond;
            }
            if (attrs.AnimationAttrs.SelectedScaleFirst != null)
            {
                textItemAttrs.AnimationAttrs.SelectedScaleFirst = attrs.AnimationAttrs.SelectedScaleFirst;
            }
            if (attrs.AnimationAttrs.SelectedScaleSecond != null)
            {
                textItemAttrs.AnimationAttrs.SelectedScaleSecond = attrs.AnimationAttrs.SelectedScaleSecond;
            }
            if (attrs.AnimationAttrs.SelectedInOpacity != null)
            {
                textItemAttrs.AnimationAttrs.SelectedInOpacity = attrs.AnimationAttrs.SelectedInOpacity;
            }
            if (attrs.AnimationAttrs.SelectedOutOpacity != null)
            {
                textItemAttrs.AnimationAttrs.SelectedOutOpacity = attrs.AnimationAttrs.SelectedOutOpacity;
            }

            if (attrs.AnimationAttrs.SelectedInOffsetX != null)
            {
                textItemAttrs.AnimationAttrs.SelectedInOffsetX = attrs.AnimationAttrs.SelectedInOffsetX;
            }
            if (attrs.AnimationAttrs.SelectedOutOffsetX != null)
            {
                textItemAttrs.AnimationAttrs.SelectedOutOffsetX = attrs.AnimationAttrs.SelectedOutOffsetX;
            }
        }

        /// <summary>
        /// Copies the three state selectors: type, enlarge and high contrast. Only non-null values
        /// overwrite the stored ones.
        /// </summary>
        private void UpdateInternalAttrsForState(Attributes attrs)
        {
            if (attrs.typeState != null)
            {
                textItemAttrs.typeState = attrs.typeState;
            }

            if (attrs.enlargeState != null)
            {
                textItemAttrs.enlargeState = attrs.enlargeState;
            }

            if (attrs.highContrastState != null)
            {
                textItemAttrs.highContrastState = attrs.highContrastState;
            }
        }

        /// <summary>
        /// Copies the spacing values that the layout code reads. For example, parentGap becomes the
        /// main icon's x offset, and mainSubTextGap widens the main text in one style and shifts
        /// the icon in another. A null value here keeps the previous gap, and it does not reset it
        /// to zero.
        /// </summary>
        private void UpdateInternalAttrsForGap(Attributes attrs)
        {
            if (attrs.parentGap != null)
            {
                textItemAttrs.parentGap = attrs.parentGap;
            }
            if (attrs.siblingGap != null)
            {
                textItemAttrs.siblingGap = attrs.siblingGap;
            }
            if (attrs.siblingGap2 != null)
            {
                textItemAttrs.siblingGap2 = attrs.siblingGap2;
            }
            if (attrs.informationGap != null)
            {
                textItemAttrs.informationGap = attrs.informationGap;
            }
            if (attrs.mainSubTextGap != null)
            {
                textItemAttrs.mainSubTextGap = attrs.mainSubTextGap;
            }
            if (attrs.iconTextGap != null)
            {
                textItemAttrs.iconTextGap = attrs.iconTextGap;
            }
            if (attrs.checkIconGap != null)
            {
                textItemAttrs.checkIconGap = attrs.checkIconGap;
            }
        }

        /// <summary>
        /// Copies the style references for the four text views. Unset entries are left unchanged.
        /// </summary>
        private void UpdateInternalAttrsForStyle(Attributes attrs)
        {
            if (attrs.mainTextStyle != null)
            {
                textItemAttrs.mainTextStyle = attrs.mainTextStyle;
            }
            if (attrs.subText1Style != null)
            {
                textItemAttrs.subText1Style = attrs.subText1Style;
            }
            if (attrs.subText2Style != null)
            {
                textItemAttrs.subText2Style = attrs.subText2Style;
            }
            if (attrs.iconTextStyle != null)
            {
                textItemAttrs.iconTextStyle = attrs.iconTextStyle;
            }
        }

        /// <summary>
        /// Copies the remaining layout and decoration values. textAreaRatio, mainTextHeight and
        /// subText1Height feed ApplyMainTextSize and ApplyMainIcon.
        /// </summary>
        private void UpdateInternalAttrsForOthers(Attributes attrs)
        {
            if (attrs.textAreaRatio != null)
            {
                textItemAttrs.textAreaRatio = attrs.textAreaRatio;
            }

            if (attrs.mainTextHeight != null)
            {
                textItemAttrs.mainTextHeight = attrs.mainTextHeight;
            }

            if (attrs.subText1Height != null)
            {
                textItemAttrs.subText1Height = attrs.subText1Height;
            }

            if (attrs.checkIconWidth != null)
            {
                textItemAttrs.checkIconWidth = attrs.checkIconWidth;
            }

            if (attrs.checkIconPosition != null)
            {
                textItemAttrs.checkIconPosition = attrs.checkIconPosition;
            }

            if (attrs.bgColorForSelectedOptional != null)
            {
                textItemAttrs.bgColorForSelectedOptional = attrs.bgColorForSelectedOptional;
            }

            if (attrs.normalOptionalBorder != null)
            {
                textItemAttrs.normalOptionalBorder = attrs.normalOptionalBorder;
            }

            if (attrs.normalOptionalBorderFor9Patch != null)
            {
                textItemAttrs.normalOptionalBorderFor9Patch = attrs.normalOptionalBorderFor9Patch;
            }

            if (attrs.normalOptionalURL != null)
            {
                textItemAttrs.normalOptionalURL = attrs.normalOptionalURL;
            }
        }

        /// <summary>
        /// Runs the four internal merges in sequence. None of them depends on another, since each
        /// touches a separate set of fields.
        /// </summary>
        private void UpdateInternalAttrs(Attributes attrs)
        {
            TNLog.I("Update Internal Attributes");

            UpdateInternalAttrsForState(attrs);
            UpdateInternalAttrsForGap(attrs);
            UpdateInternalAttrsForStyle(attrs);
            UpdateInternalAttrsForOthers(attrs);
        }

        /// <summary>
        /// Applies every stored attribute to the views. The background goes first and the animation
        /// setup last, after all child views have their final size and position. The main icon is
        /// applied before the main text, and the check icon, information icon, sub texts and icon
        /// text follow in between.
        /// </summary>
        private void ApplyAttributes()
        {
            TNLog.I("Apply Attributes");
            ApplyBgView();
            ApplyListLineView();
            ApplyMainIcon();
            ApplyCheckIcon();
            ApplyInformationIcon();
            ApplyMainText();
            ApplySubText1();
            ApplySubText2();
            ApplyIconText();
            ApplyComponents();
            ApplyCheckBox();

            ApplyAnimation();
        }

        /// <summary>
        /// Chooses the background image from the focus and selection state. Focus always wins. When
        /// the item is not focused, the selected image is used only for some styles.
        /// WhiteSingleline05 and WhiteSingleline06 use it for any selection.
        /// WhiteSingleline01_Expand, WhiteSingleline02_Expand and WhiteMultiline01_Expand use it
        /// only when selectedType is Optional. Every other case falls back to the normal image.
        /// </summary>
        private void ApplyBgView()
        {
            if (backgroundView == null)
            {
                return;
            }

            TNLog.I("Apply BGView");

            if (isFocused)
            {
                UpdateBGImage(CurrentState.Focused);
            }
            else
            {
                TypeState typeState = StyleTypeState();

                if (isSelected &&    (typeState == TypeState.WhiteSingleline05 || typeState == TypeState.WhiteSingleline06
                                    || (typeState == TypeState.WhiteSingleline01_Expand && selectedType == SelectedTypes.Optional) || (typeState == TypeState.WhiteSingleline02_Expand && selectedType == SelectedTypes.Optional)
                                    || (typeState == TypeState.WhiteMultiline01_Expand && selectedType == SelectedTypes.Optional)) )
                {
                    // A focus-out animation that is still playing is cancelled before the selected
                    // image is set, so the item switches straight to the selected background.
                    if(focusOutAni != null && focusOutAni.State == AnimationPlayer.States.Playing)
                    {
                        focusOutAni.Stop(AnimationPlayer.EndActions.Cancel);
                    }

                    UpdateBGImage(CurrentState.Selected);
                }
                else
                {
                    UpdateBGImage(CurrentState.Normal);
                }
            }
            // Reached on every path after the null check, so the background ends fully opaque
            // whatever image was chosen.
            backgroundView.Opacity = 1.0f;
        }
        
        /// <summary>
        /// Initialization runs before the checks. The method then returns when there are no list
        /// line attributes or when no list line view exists.
        /// </summary>
        private void ApplyListLineView()
        {
            InitializeListLineView();

            TNLog.I("Apply ListLineView");

            if(textItemAttrs.ListLineImageAttrs == null || listLineView == null)
            {
                return;
            }

            if (textItemAttrs.ListLineImageAttrs.ResourceURL != null)
            {
                string resourceURL = textItemAttrs.ListLineImageAttrs.ResourceURL;
                TNLog.I("url = " + resourceURL);
                listLineView.SetImage(resourceURL);
            }

            if(textItemAttrs.ListLineImageAttrs.Size != null)
            {
                float width = textItemAttrs.ListLineImageAttrs.Size.Width;
                float height = textItemAttrs.ListLineImageAttrs.Size.Height;
                TNLog.I("width = " + width + ", height = " + height);
                // Size values are floats but Size2D takes ints, so they are truncated; for
                // example, a width of 1919.7 becomes 1919.
                listLineView.Size2D = new Size2D((int)width, (int)height);

                // A fixed horizontal padding of 16 at the start and end is applied together with
                // the size, and only when a size is configured.
                listLineView.Padding = new Extents(16, 16, 0, 0);
            }
        }

        /// <summary>
        /// Sets the main icon's image, size, position and visibility. For the image, an explicit
        /// mainIconURL takes precedence over the attribute ResourceURL. For the size, an explicit
        /// mainIconSize takes precedence over the attribute Size. With mainIconSize and a known
        /// type state, the position is computed from gaps and heights. Otherwise it comes from the
        /// attribute Position.
        /// </summary>
        private void ApplyMainIcon()
        {
            if (textItemAttrs.MainIconAttrs == null)
            {
                return;
            }

            InitializeMainIcon();

            TNLog.I("Apply MainIcon");

            if (mainIconURL != null)
            {
                TNLog.I("mainIconURL = " + mainIconURL);
                mainIcon.SetImage(mainIconURL);
            }
            else if (textItemAttrs.MainIconAttrs.ResourceURL != null)
            {
                string resourceURL = textItemAttrs.MainIconAttrs.ResourceURL;
                TNLog.I("MainIconAttrs.ResourceURL = " + resourceURL);
                mainIcon.SetImage(resourceURL);
            }

            TypeState typeState = StyleTypeState();
            TNLog.I("typeState = " + typeState.ToString());
            if (mainIconSize != null)
            {
                int width = mainIconSize.Width;
                int height = mainIconSize.Height;
                TNLog.I("mainIconSize, width = " + width + ", height = " + height);
                mainIcon.Size2D = new Size2D(width, height);

                // The control's own height is the reference for vertical centering.
                float parentHeight = base.Size2D.Height;

                float x = 0;
                float y = 0;

                if (typeState != TypeState._Unknown)
                {
                    if (textItemAttrs.parentGap != null)
                    {
                        x = (float)textItemAttrs.parentGap;
                    }

                    // In the multi-line styles with a small icon, the icon is centred on the main
                    // text row rather than on the whole item. The text block is first centred in
                    // the parent, and then the icon is centred within the main text height. For
                    // example, parentHeight 100, mainTextHeight 40, subText1Height 30, gap 10 and
                    // icon height 20 give (100-40-30-10)/2 + (40-20)/2 = 10 + 10 = 20. Any missing
                    // height or gap counts as 0.
                    if ((typeState == TypeState.WhiteMultiline01 || typeState == TypeState.WhiteMultiline01_Expand) && mainIconType == MainIconTypes.Small)
                    {
                        float mainTextHeight = 0;
                        if (textItemAttrs.mainTextHeight != null)
                        {
                            mainTextHeight = (float)textItemAttrs.mainTextHeight;
                        }

                        float subText1Height = 0;
                        if (textItemAttrs.subText1Height != null)
                        {
                            subText1Height = (float)textItemAttrs.subText1Height;
                        }

                        float mainSubTextGap = 0;
                        if (textItemAttrs.mainSubTextGap != null)
                        {
                            mainSubTextGap = (float)textItemAttrs.mainSubTextGap;
                        }

                        y = (parentHeight-mainTextHeight-subText1Height-mainSubTextGap)/2 + (mainTextHeight-height)/2;
                    }
                    else
                    {           
                        // In all other known styles, the icon is centred in the full height; for
                        // example, (100-20)/2 = 40.
                        y = (parentHeight-height)/2;
                    }
                    TNLog.I("mainIconHeight = " + height + ", x = " + x + ", y = " + y);
                }
                else
                {
                    if(textItemAttrs.MainIconAttrs.Position != null)
                    {
                        x = textItemAttrs.MainIconAttrs.Position.X;
                        y = textItemAttrs.MainIconAttrs.Position.Y;
                    }
                }
                TNLog.I("x = " + x +", y = " + y);
                // The x position is pushed right by the space that the check box occupies, so the
                // icon does not overlap it.
                mainIcon.Position = new Position(x + UsedSpaceByCheckBox(), y, 0.0f);
            }
            else
            {
                // Without mainIconSize, the size and position come straight from the attributes,
                // each only when present. A missing Position leaves the icon where it was.
                if (textItemAttrs.MainIconAttrs.Size != null)
                {
                    float width = textItemAttrs.MainIconAttrs.Size.Width;
                    float height = textItemAttrs.MainIconAttrs.Size.Height;
                    TNLog.I("MainIconAttrs.Size, width = " + width + ", height = " + height);
                    mainIcon.Size2D = new Size2D((int)width, (int)height);
                }

                if (textItemAttrs.MainIconAttrs.Position != null)
                {
                    float x = textItemAttrs.MainIconAttrs.Position.X;
                    float y = textItemAttrs.MainIconAttrs.Position.Y;
                    TNLog.I("x = " + x +", y = " + y);
                    mainIcon.Position = new Position(x + UsedSpaceByCheckBox(), y, 0.0f);
                }
            }

            TNLog.I("isMainIconEnabled = " + isMainIconEnabled);
            // Styles that allow an optional icon follow isMainIconEnabled. The multi-line styles
            // with a large icon always show it. Any other style leaves the icon's visibility
            // unchanged.
            if(typeState == TypeState.WhiteSingleline01
                || typeState == TypeState.WhiteSingleline01_Expand
                || typeState == TypeState.WhiteSingleline03
                || typeState == TypeState.WhiteSingleline05
                || typeState == TypeState.WhiteSingleline06
                || ((typeState == TypeState.WhiteMultiline01 || typeState == TypeState.WhiteMultiline01_Expand) && mainIconType == MainIconTypes.Small))
            {
                if(isMainIconEnabled)
                {
                    mainIcon.Show();
                }
                else
                {
                    mainIcon.Hide();
                }
            }
            else if((typeState == TypeState.WhiteMultiline01 || typeState == TypeState.WhiteMultiline01_Expand) && mainIconType == MainIconTypes.Large)
            {
                mainIcon.Show();
            }

            // Right-direction layout is done after the left-based position above has been set,
            // letting RelayoutMainIcon adjust it.
            if(uiDirection == UIDirection.Right)
            {
                RelayoutMainIcon();
            }
        }

        /// <summary>
        /// Returns before creating the main text view when there are no main text attributes. The
        /// steps then run in a fixed order: size, position, content and common attributes, followed
        /// by the scroll update and the markup.
        /// </summary>
        private void ApplyMainText()
        {
            if (textItemAttrs.MainTextAttrs == null)
            {
                return;
            }

            InitializeMainText();

            TNLog.I("Apply MainText");

            ApplyMainTextSize();
            ApplyMainTextPosition();
            ApplyMainTextContent();
            ApplyMainTextCommonAttrs();

            UpdateMainTextScroll();
            ApplyMainTextMarkup();
        }

        /// <summary>
        /// Computes the main text width from the attribute Size minus the space the style reserves
        /// for other elements (offsetWidth). The height is always taken from the attributes
        /// unchanged. With an unknown type state, offsetWidth stays 0 and the width is not
        /// adjusted.
        /// </summary>
        private void ApplyMainTextSize()
        {
            if(mainText == null || textItemAttrs.MainTextAttrs == null)
            {
                return;
            }

            TNLog.I("Apply MainText Size");

            TypeState typeState = StyleTypeState();

            float offsetWidth = 0;
            if (typeState != TypeState._Unknown)
            {
                offsetWidth = UsedSpaceForStyle(typeState);
                TNLog.I("offsetWidth = " + offsetWidth);
            }

            float width = 0;
            float height = 0;
            
            if (textItemAttrs.MainTextAttrs.Size != null)
            {
                width = textItemAttrs.MainTextAttrs.Size.Width;
                height = textItemAttrs.MainTextAttrs.Size.Height;
                TNLog.I("width = " + width + ", height = " + height);
            }

            if (typeState == TypeState.WhiteSingleline03 || typeState == TypeState.WhiteSingleline04
                || typeState == TypeState.WhiteSingleline05)
            {
                // In WhiteSingleline05 without a first sub text, the main text takes over the sub
                // text's area and its gap. For example, 800 - 200 + 20 = 620.
                if(typeState == TypeState.WhiteSingleline05 && subText1 == null)
                {
                    float mainSubTextGap = 0;
                    if (textItemAttrs.mainSubTextGap != null)
                    {
                        mainSubTextGap = (float)textItemAttrs.mainSubTextGap;
                    }

                    width = width - offsetWidth + mainSubTextGap;
                    TNLog.I("width = " + width + "type is WhiteSingleline05, subText1 is null, mainText will extend to the SubText1's space.");
                }
                else
                {
                    // Otherwise a ratio splits the free width. An explicit mainTextOccupyRatio
                    // overrides textAreaRatio, and the default is 1. For example, (800 - 200) *
                    // 0.6 = 360.
                    float ratio = 1f;
                    if(mainTextOccupyRatio != null)
                    {
                        ratio = (float)mainTextOccupyRatio;
                    }
                    else
                    {
                        if (textItemAttrs.textAreaRatio != null)
                        {
                            ratio = (float)textItemAttrs.textAreaRatio;
                        }                        
                    }
                    width = (width - offsetWidth) * ratio;
                    TNLog.I("width = " + width + ", ratio = " + ratio);
                }
            }
            else if (typeState == TypeState.WhiteSingleline01 ||
                    typeState == TypeState.WhiteSingleline01_Expand ||
                    typeState == TypeState.WhiteSingleline02 ||
                    typeState == TypeState.WhiteSingleline02_Expand ||
                    typeState == TypeState.WhiteSingleline06 ||
                    typeState == TypeState.WhiteMultiline01 ||
                    typeState == TypeState.WhiteMultiline01_Expand  ||
                    typeState == TypeState.WhiteMultiline02 ||
                    typeState == TypeState.WhiteMultiline03)
            {
                // These styles use the whole remaining width. With Optional selection, the space
                // held for the check icon is added back, because UsedSpaceForCheckIcon returns
                // nonzero only for the expand styles.
                width = width - offsetWidth;
                if(selectedType == SelectedTypes.Optional)
                {
                    width += UsedSpaceForCheckIcon(typeState);
                }
            }

            TNLog.I("result Size, width = " + width + ", height = " + height);
            // The view gets the truncated int size, while mainTextWidth keeps the unrounded float
            // result.
            mainText.Size2D = new Size2D((int)width, (int)height);
            mainTextWidth = width;
        }

        /// <summary>
        /// Applies text colour chips by position: index 0 for the main text, 1 for the first sub
        /// text, 2 for the second sub text and 3 for the icon text. A shorter array updates only
        /// the leading views, and a null entry or a missing view skips that slot.
        /// </summary>
        private void ChangeAllTextColorchip(string[] textsColor)
        {
            if (mainText != null && textsColor.Length > 0)
            {
                if (textsColor[0] != null)
                {
                    ThemeHelper.Instance.ChangeColorchip(mainText, "TextColor", textsColor[0]);
                }
            }
            if (subText1 != null && textsColor.Length > 1)
            {
                if (textsColor[1] != null)
                {
                    ThemeHelper.Instance.ChangeColorchip(subText1, "TextColor", textsColor[1]);
                }
            }

            if (subText2 != null && textsColor.Length > 2)
            {
                if (textsColor[2] != null)
                {
                    ThemeHelper.Instance.ChangeColorchip(subText2, "TextColor", textsColor[2]);
                }
            }
            
            if (iconText != null && textsColor.Length > 3)
            {
                if (textsColor[3] != null)
                {
                    ThemeHelper.Instance.ChangeColorchip(iconText, "TextColor", textsColor[3]);
                }
            }
        }

        /// <summary>
        /// Auto-scroll is forced off whenever high contrast or enlarge is active. Otherwise it is
        /// turned on only while hovered and only when the text's natural width exceeds its set
        /// width. For example, natural 500 over set 360 scrolls, while 300 over 360 does not.
        /// Leaving hover always stops the scroll.
        /// </summary>
        private void ScrollMainText(bool isHovered)
        {
            if (mainText == null || mainText.NaturalSize2D == null)
            {
                return;
            }

            if (SystemProperty.Instance.HighContrast || SystemProperty.Instance.Enlarge)
            {
                mainText.EnableAutoScroll = false; //Auto-Scroll false in high Contrast On
            }
            else
            {
                float naturalWidth = mainText.NaturalSize2D.Width;
                float settingWidth = mainText.SizeWidth;
                TNLog.I("naturalWidth = " + naturalWidth + ", settingWidth = " + settingWidth);

                if (isHovered == true)
                {
                    if (naturalWidth > settingWidth)
                    {
                        mainText.EnableAutoScroll = true;
                    }
                    else
                    {
                        mainText.EnableAutoScroll = false;
                    }
                }
                else
                {
                    mainText.EnableAutoScroll = false;
                }
            }
        }

        
        /// <summary>
        /// Returns the horizontal space the check icon takes: its width plus siblingGap. This
        /// applies only to WhiteSingleline01_Expand, and to WhiteMultiline01_Expand with a small
        /// main icon. Any other style returns 0. Missing width or gap counts as 0; for example, 40
        /// + 16 = 56.
        /// </summary>
        private float UsedSpaceForCheckIcon(TypeState state)
        {
            float result = 0;
            if (state == TypeState.WhiteSingleline01_Expand ||
                ((state == TypeState.WhiteMultiline01_Expand) && (mainIconType == MainIconTypes.Small)))
            {
                float checkIconWidth = 0;
                if (textItemAttrs.CheckIconAttrs != null)
                {
                    if (textItemAttrs.CheckIconAttrs.Size != null)
                    {
                        checkIconWidth = textItemAttrs.CheckIconAttrs.Size.Width;
                    }
                }

                float siblingGap = 0;
                if (textItemAttrs.siblingGap != null)
                {
                    siblingGap = (float)textItemAttrs.siblingGap;
                }

                result = checkIconWidth + siblingGap;
            }

            return result;
        }
    }
}
