/*
 * Brings a TextItem's visible parts in line with its current state and style type. This covers the
 * background image, size, nine-patch border and tint for each state, the check icon and the
 * information area's horizontal offset when selection changes, main text sizing and markup. It
 * also decides which single accessory control (progress bar, switch or slider) is attached to
 * rootView. The background and icon code reads settings from textItemAttrs, which the
 * attribute-merging methods fill. StyleTypeState() is asked for the style type on every call, and
 * several methods do nothing unless it is one of the expand styles.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Binding.Internals;


using System.Collections.Generic;


namespace Tizen.TV.NUI {
    public partial class TextItem : Control {

        /** Private methods */

        void UpdateBGImage(CurrentState curState) {
            // Both the target view and the stored attributes are needed; if either is missing the
            // call only logs and the background keeps whatever it showed before.
            if(backgroundView == null || textItemAttrs == null) {
                TNLog.I("UpdateBGImage backgroundView is null or textItemAttrs is null ");
                return;
            }

            TypeState type = StyleTypeState();
            TNLog.I("UpdateBGImage type: " + type + " curState" + curState);

            // Only a Normal-state item of the WhiteMultiline01_Expand style whose normalType is
            // Optional uses the separate optional image settings; every other state and style
            // combination reads the per-state arrays in BGImageAttrs instead.
            if (curState == CurrentState.Normal
                && type == TypeState.WhiteMultiline01_Expand 
                && normalType == NormalTypes.Optional) {
                //url
                if(textItemAttrs.normalOptionalURL != null) {
                    string url = textItemAttrs.normalOptionalURL;
                    TNLog.I("curState = " + curState + ", url = " + url);
                    backgroundView.SetImage(url);
                }
                //position and size
                if(textItemAttrs.normalOptionalBorder != null) {
                    // normalOptionalBorder is read as left, top, right, bottom; these amounts
                    // enlarge the background beyond the item's own Size2D rather than moving it.
                    float left = textItemAttrs.normalOptionalBorder[0];
                    float top = textItemAttrs.normalOptionalBorder[1];
                    float right = textItemAttrs.normalOptionalBorder[2];
                    float bottom = textItemAttrs.normalOptionalBorder[3];
                    
                    // Example: an item of 400x100 with border {10, 5, 10, 5} gives a 420x110
                    // background; fractional sums are truncated when cast to int below.
                    float width = Size2D.Width + left + right;
                    float height = Size2D.Height + top + bottom;

                    TNLog.I("width = " + width + ", height = " + height + ", left = " + left + ", top = " + top + ", right = " + right + ", bottom = " + bottom);
                    backgroundView.Size2D = new Size2D((int)width, (int)height);
                }
                //border
                if(textItemAttrs.normalOptionalBorderFor9Patch != null) {
                    // The nine-patch array is read as left, right, bottom, top, which is a
                    // different order from the size border above, and the values are passed to
                    // Rectangle in that same order.
                    int left = (int)textItemAttrs.normalOptionalBorderFor9Patch[0];
                    int right = (int)textItemAttrs.normalOptionalBorderFor9Patch[1];
                    int bottom = (int)textItemAttrs.normalOptionalBorderFor9Patch[2];
                    int top = (int)textItemAttrs.normalOptionalBorderFor9Patch[3];
                    TNLog.I("left = " + left + ", right = " + right + ", bottom = " + bottom + ", top = " + top);
                    backgroundView.Border = new Rectangle(left, right, bottom, top);
                }
            } else {
                //url
                if(textItemAttrs.BGImageAttrs != null) {
                    if(textItemAttrs.BGImageAttrs.URLArray != null) {
                        // The state's enum value indexes the per-state array, so URLArray needs an
                        // entry for every state that can be reached; a null entry only logs and
                        // leaves the previous image in place.
                        if(textItemAttrs.BGImageAttrs.URLArray[(int)curState] != null) {
                            string url = textItemAttrs.BGImageAttrs.URLArray[(int)curState];
                            TNLog.I("curState = " + curState + ", url = " + url);
                            backgroundView.SetImage(url);
                        } else {
                            TNLog.I("textItemAttrs.BGImageAttrs.URLArray[(int)curState] is null");
                        }
                    } else {
                        TNLog.I("textItemAttrs.BGImageAttrs.URLArray is null");
                    }

                    if(textItemAttrs.BGImageAttrs.Border != null) {
                        // Uses the same per-state indexing as URLArray; the inner array is left,
                        // top, right, bottom and grows the background around the item exactly as
                        // in the optional branch.
                        if(textItemAttrs.BGImageAttrs.Border[(int)curState] != null) {
                            float left = textItemAttrs.BGImageAttrs.Border[(int)curState][0];
                            float top = textItemAttrs.BGImageAttrs.Border[(int)curState][1];
                            float right = textItemAttrs.BGImageAttrs.Border[(int)curState][2];
                            float bottom = textItemAttrs.BGImageAttrs.Border[(int)curState][3];
                            float width = Size2D.Width + left + right;
                            float height = Size2D.Height + top + bottom;
                            TNLog.I("width = " + width + ", height = " + height + ", left = " + left + ", top = " + top + ", right = " + right + ", bottom = " + bottom);
                            backgroundView.Size2D = new Size2D((int)width, (int)height);
                        }
                    }

                    if(textItemAttrs.BGImageAttrs.BorderFor9Patch != null) {
                        // Nine-patch values for the state are read in left, right, bottom, top
                        // order, matching the optional branch.
                        if(textItemAttrs.BGImageAttrs.BorderFor9Patch[(int)curState] != null) {
                            int left = (int)textItemAttrs.BGImageAttrs.BorderFor9Patch[(int)curState][0];
                            int right = (int)textItemAttrs.BGImageAttrs.BorderFor9Patch[(int)curState][1];
                            int bottom = (int)textItemAttrs.BGImageAttrs.BorderFor9Patch[(int)curState][2];
                            int top = (int)textItemAttrs.BGImageAttrs.BorderFor9Patch[(int)curState][3];
                            TNLog.D("left = " + left + ", right = " + right + ", bottom = " + bottom + ", top = " + top);
                            backgroundView.Border = new Rectangle(left, right, bottom, top);
                        }
                    }
                } else {
                    TNLog.I("textItemAttrs.BGImageAttrs is null");
                }

                //background color for selected optional
                if(curState == CurrentState.Selected && textItemAttrs.bgColorForSelectedOptional != null) {
                    float r = textItemAttrs.bgColorForSelectedOptional.R;
                    float g = textItemAttrs.bgColorForSelectedOptional.G;
                    float b = textItemAttrs.bgColorForSelectedOptional.B;
                    float a = textItemAttrs.bgColorForSelectedOptional.A;
                    TNLog.D("r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                    backgroundView.BackgroundColor = new Color(r, g, b, a);
                    backgroundView.SetImage(string.Empty);
                } else {
                    backgroundView.BackgroundColor = new Color(0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Acts only on the three expand styles; any other style, or an item without a check icon,
        /// returns without changing anything.
        /// </summary>
        void UpdateCheckIconBySelectedTypeChange() {
            if (checkIcon == null) return;

            TypeState type = StyleTypeState();
            if (  !(type == TypeState.WhiteSingleline01_Expand ||
                    type == TypeState.WhiteSingleline02_Expand ||
                    type == TypeState.WhiteMultiline01_Expand)) {
                return;
            }

            // With the Optional selected type the check icon is hidden whatever isSelected is. For
            // WhiteSingleline01_Expand, or WhiteMultiline01_Expand with a small main icon, the
            // information area also returns to x = 0.
            if(selectedType == SelectedTypes.Optional) {
                if(type == TypeState.WhiteSingleline01_Expand || 
                    (type == TypeState.WhiteMultiline01_Expand && 
                    mainIconType == MainIconTypes.Small)) {
                    informationRootView.PositionX = 0;
                }
                checkIcon.Opacity = 0;
            } else {
                if(isSelected == true) {
                    if(type == TypeState.WhiteSingleline01_Expand || 
                        (type == TypeState.WhiteMultiline01_Expand &&
                        mainIconType == MainIconTypes.Small)) {
                        // The shift defaults to 0 when textItemAttrs, its AnimationAttrs or
                        // SelectedInOffsetX is null.
                        float offsetX = 0.0f;
                        if(textItemAttrs != null) {
                            if(textItemAttrs.AnimationAttrs != null) {
                                if(textItemAttrs.AnimationAttrs.SelectedInOffsetX != null) {
                                    offsetX = (float)textItemAttrs.AnimationAttrs.SelectedInOffsetX;
                                }
                            }
                        }

                        // Example: an offset of 40 gives PositionX 40 for left-to-right and -40
                        // for right-to-left; any other uiDirection leaves PositionX unchanged
                        // while the check icon still becomes visible.
                        if(uiDirection == UIDirection.LeftToRight) {
                            informationRootView.PositionX = offsetX;
                        } else if(uiDirection == UIDirection.RightToLeft) {
                            informationRootView.PositionX = -offsetX;
                        }
                    }
                    checkIcon.Opacity = 1;
                } else {
                    // Deselected: the same style cases move the information area back to x = 0,
                    // and the check icon is hidden.
                    if(type == TypeState.WhiteSingleline01_Expand || 
                        (type == TypeState.WhiteMultiline01_Expand && 
                        mainIconType == MainIconTypes.Small)) {
                        informationRootView.PositionX = 0;
                    }
                    checkIcon.Opacity = 0;
                }
            }
        }

        /// <summary>
        /// Only the two expand styles re-apply the main text size. ApplyMainTextSize runs before
        /// UpdateMainTextScroll, so the scroll update sees the size just applied.
        /// </summary>
        void UpdateMainTextSizeBySelectedTypeChange() {
            TypeState type = StyleTypeState();

            if( type != TypeState.WhiteSingleline01_Expand &&
                type != TypeState.WhiteMultiline01_Expand) {
                return;
            }

            ApplyMainTextSize();
            UpdateMainTextScroll();
        }

        /// <summary>
        /// Copies the markup flag onto mainText; before mainText exists the flag is only kept and
        /// has no effect.
        /// </summary>
        void ApplyMainTextMarkup() {
            if(mainText != null) {
                TNLog.I("isMainTextEnalbeMarkup = " + isMainTextEnalbeMarkup);
                mainText.EnableMarkup = isMainTextEnalbeMarkup;
            }
        }

        /// <summary>
        /// Removes and disposes any switch or slider and clears their fields, so at most one
        /// accessory stays in rootView. The progress bar itself is created only once, and later
        /// calls keep the existing instance and its settings.
        /// </summary>
        void InitializeProgressBar() {
            if(switchObj != null) {
                rootView.Remove(switchObj);
                switchObj.Dispose();
                switchObj = null;
            }
            if(slider != null) {
                rootView.Remove(slider);
                slider.Dispose();
                slider = null;
            }
            if(progressBar == null) {
                // Fixed resize policies mean the control's size comes from explicit assignment,
                // not from its parent or its content.
                progressBar = new ProgressBar() {
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    HeightResizePolicy = ResizePolicyType.Fixed,
                };
                rootView.Add(progressBar);
                // Raising it puts the new control above the siblings already added to rootView.
                progressBar.RaiseToTop();
            }
        }

        /// <summary>
        /// Mirror of InitializeProgressBar: any progress bar or slider is removed and disposed
        /// first, then the switch is created once.
        /// </summary>
        void InitializeSwitch() {
            if(progressBar != null) {
                rootView.Remove(progressBar);
                progressBar.Dispose();
                progressBar = null;
            }
            if(slider != null) {
                rootView.Remove(slider);
                slider.Dispose();
                slider = null;
            }
            if(switchObj == null) {
                // The null is cast to Switch.Attributes to pick that constructor overload.
                switchObj = new Switch((Switch.Attributes)null) {
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    HeightResizePolicy = ResizePolicyType.Fixed,
                };
                rootView.Add(switchObj);
                switchObj.RaiseToTop();
            }
        }

        /// <summary>
        /// Same exclusive pattern: any progress bar or switch is discarded before the slider is
        /// created once.
        /// </summary>
        void InitializeSlider() {
            if(progressBar != null) {
                rootView.Remove(progressBar);
                progressBar.Dispose();
                progressBar = null;
            }
            if(switchObj != null) {
                rootView.Remove(switchObj);
                switchObj.Dispose();
                switchObj = null;
            }
            if(slider == null) {
                // The cast null selects the Slider.Attributes constructor overload.
                slider = new Slider((Slider.Attributes)null) {
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    HeightResizePolicy = ResizePolicyType.Fixed,
                };
                rootView.Add(slider);
                slider.RaiseToTop();
            }
        }
    }
}
