/*
 * Mirrors TextItem's children when the parent UI direction flips between right-to-left and
 * left-to-right. The direction-changed handler stores the new direction and runs RelayoutChildren,
 * which calls one relayout method per child and then re-targets the selection animations. Each
 * relayout anchors a view to its parent's top-right corner (RTL) or top-left corner (LTR) and
 * negates its PositionX, so the same offset is kept from the opposite edge. The negation toggles
 * on every call, so these methods rely on running once per actual direction change.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using Tizen.TV.UIFW;

namespace Tizen.TV.NUI
{

    public partial class TextItem
    {

        /// <summary>
        /// Null slots in the array are skipped. Example: an icon at PositionX 40 from the top-left
        /// becomes PositionX -40 with top-right origin and pivot, so its right edge sits 40 in from
        /// the parent's right edge. Switching back to LTR negates it to 40 again. A direction that
        /// is neither RTL nor LTR leaves the icons untouched.
        /// </summary>
        private void RelayoutInformationIcon()
        {
            if (informationIconArray == null)
            {
                return;
            }

            int informationIconLength = informationIconArray.Length;
            TNLog.I("informationIconArray.Length = " + informationIconLength);
            for (int index = 0; index < informationIconLength; index++)
            {
                if (informationIconArray[index] != null)
                {
                    if (uiDirection == UIDirection.RTL)
                    {
                        informationIconArray[index].PositionUsesPivotPoint = true;
                        informationIconArray[index].ParentOrigin = ParentOrigin.TopRight;
                        informationIconArray[index].PivotPoint = PivotPoint.TopRight;
                        informationIconArray[index].PositionX = -informationIconArray[index].PositionX;
                    }
                    else if (uiDirection == UIDirection.LTR)
                    {
                        informationIconArray[index].PositionUsesPivotPoint = true;
                        informationIconArray[index].ParentOrigin = ParentOrigin.TopLeft;
                        informationIconArray[index].PivotPoint = PivotPoint.TopLeft;
                        informationIconArray[index].PositionX = -informationIconArray[index].PositionX;
                    }
                }
            }
        }

        /// <summary>
        /// Returns early unless the information root view, both selection animations and the
        /// animation attributes exist. Durations and offsets that are not set fall back to 0.
        /// </summary>
        private void RelayoutAnimation()
        {
            if (informationRootView == null || selectedInAni == null || selectedOutAni == null || textItemAttrs.AnimationAttrs == null)
            {
                return;
            }


            int selectedDurationFirst = 0;
            int selectedDurationSecond = 0;
            if (textItemAttrs.AnimationAttrs.SelectedDurationFirst != null)
            {
                selectedDurationFirst = (int)textItemAttrs.AnimationAttrs.SelectedDurationFirst;
                TNLog.I("selectedDurationFirst = " + selectedDurationFirst);
            }
            if (textItemAttrs.AnimationAttrs.SelectedDurationSecond != null)
            {
                selectedDurationSecond = (int)textItemAttrs.AnimationAttrs.SelectedDurationSecond;
                TNLog.I("selectedDurationSecond = " + selectedDurationSecond);
            }
            float selectedInOffsetX = 0;
            float selectedOutOffsetX = 0;
            if (textItemAttrs.AnimationAttrs.SelectedInOffsetX != null)
            {
                selectedInOffsetX = (float)textItemAttrs.AnimationAttrs.SelectedInOffsetX;
                TNLog.I("selectedInOffsetX = " + selectedInOffsetX);
            }
            if (textItemAttrs.AnimationAttrs.SelectedOutOffsetX != null)
            {
                selectedOutOffsetX = (float)textItemAttrs.AnimationAttrs.SelectedOutOffsetX;
                TNLog.I("selectedOutOffsetX = " + selectedOutOffsetX);
            }
            
            // The in-animation runs from time 0 to the first duration, and the out-animation
            // starts where that ends and lasts the second duration. Example: first 200 and second
            // 300 give windows 0–200 and 200–500. In RTL the target offsets are negated so the
            // slide goes toward the mirrored side, and the root view's current PositionX is
            // flipped like the other children's.
            if (uiDirection == UIDirection.RTL)
            {
                selectedInAni.AnimateTo(informationRootView, "PositionX", -selectedInOffsetX, 0, selectedDurationFirst, AnimationCurve.Basic);
                selectedOutAni.AnimateTo(informationRootView, "PositionX", -selectedOutOffsetX, selectedDurationFirst, selectedDurationFirst+selectedDurationSecond, AnimationCurve.Basic);
                TNLog.I("isSelected = " + isSelected + ", selectedInOffsetX = " + selectedInOffsetX + ", selectedOutOffsetX = " + selectedOutOffsetX);
                informationRootView.PositionX = -informationRootView.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                selectedInAni.AnimateTo(informationRootView, "PositionX", selectedInOffsetX, 0, selectedDurationFirst, AnimationCurve.Basic);
                selectedOutAni.AnimateTo(informationRootView, "PositionX", selectedOutOffsetX, selectedDurationFirst, selectedDurationFirst + selectedDurationSecond, AnimationCurve.Basic);
                TNLog.I("isSelected = " + isSelected + ", selectedInOffsetX = " + selectedInOffsetX + ", selectedOutOffsetX = " + selectedOutOffsetX);
                informationRootView.PositionX = -informationRootView.PositionX;
            }
        }
        /// <summary>
        /// Each relayout returns on its own when its view is null, so items that lack some children
        /// are still handled. The animation targets are rebuilt after the views are repositioned.
        /// </summary>
        private void RelayoutChildren()
        {
            RelayoutCheckBox();
            RelayoutMainIcon();
            RelayoutMainText();
            RelayoutSubText1();
            RelayoutSubText2();

            RelayoutIconText();
            RelayoutCheckIcon();
            RelayoutInformationIcon();
            RelayoutComponent();

            RelayoutAnimation();
        }

        private void OnUIDirectionChangedEvent(object sender, DirectionChangedEventArgs e)
        {
            // This guard is required: every relayout negates PositionX, so running them again for
            // an unchanged direction would flip the views back to the wrong side.
            if (uiDirection==e.ParentUIDirection)
            {
                return;
            }
            uiDirection = e.ParentUIDirection;
            TNLog.I("UIDirection callback, uiDirection = " + uiDirection);
            RelayoutChildren();
        }


    }
}
