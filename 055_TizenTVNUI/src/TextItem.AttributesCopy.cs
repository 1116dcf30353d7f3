using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.TV.NUI.Control;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// TextItem is a part of the text icon group component.
    /// The text icon group is a component that shows a list of icon and text.
    /// </summary>
    public partial class TextItem : Control
    {
        /// <summary>
        /// Attributes provide APIs for setting TextItem's background image.
        /// </summary>
        public partial class Attributes : Control.Attributes
        {
            /// <summary>
            /// Create a cloned TextItem Attributes.
            /// </summary>
            /// <returns>A cloned TextItem Attributes.</returns>
            public override Control.Attributes Clone()
            {
                // Returns a new instance built by the copying constructor from this one, typed as
                // the base class, so callers cast it back to TextItem.Attributes.
                TNLog.I("Clone Attributes", "Clone");
                return new TextItem.Attributes(this);
            }
            /// <summary>
            /// Merges the image, text and icon groups from attrs. A group that is null in attrs
            /// leaves this instance's value unchanged. A non-null group is replaced by the result
            /// of its Clone(), not by the source reference. The `as` cast yields null if Clone()
            /// returns another type.
            /// </summary>
            private void SetAttributesForImageTextIcon(Attributes attrs)
            {
                if (attrs.BGImageAttrs != null)
                {
                    if (BGImageAttrs == null)
                    {
                        BGImageAttrs = new TextItem.BGImageAttributes();
                    }
                    BGImageAttrs = attrs.BGImageAttrs.Clone() as BGImageAttributes;
                }
                if (attrs.ListLineImageAttrs != null)
                {
                    if (ListLineImageAttrs == null)
                    {
                        ListLineImageAttrs = new ImageAttributes();
                    }
                    ListLineImageAttrs = attrs.ListLineImageAttrs.Clone() as ImageAttributes;
                }
                if (attrs.MainIconAttrs != null)
                {
                    if (MainIconAttrs == null)
                    {
                        MainIconAttrs = new ImageAttributes();
                    }
                    MainIconAttrs = attrs.MainIconAttrs.Clone() as ImageAttributes;
                }
                if (attrs.MainTextAttrs != null)
                {
                    if (MainTextAttrs == null)
                    {
                        MainTextAttrs = new TextAttributes();
                    }
                    MainTextAttrs = attrs.MainTextAttrs.Clone() as TextAttributes;
                }
                if (attrs.SubText1Attrs != null)
                {
                    if (SubText1Attrs == null)
                    {
                        SubText1Attrs = new TextAttributes();
                    }
                    SubText1Attrs = attrs.SubText1Attrs.Clone() as TextAttributes;
                }
                if (attrs.SubText2Attrs != null)
                {
                    if (SubText2Attrs == null)
                    {
                        SubText2Attrs = new TextAttributes();
                    }
                    SubText2Attrs = attrs.SubText2Attrs.Clone() as TextAttributes;
                }
                if (attrs.IconTextAttrs != null)
                {
                    if (IconTextAttrs == null)
                    {
                        IconTextAttrs = new TextAttributes();
                    }
                    IconTextAttrs = attrs.IconTextAttrs.Clone() as TextAttributes;
                }
                if (attrs.CheckIconAttrs != null)
                {
                    if (CheckIconAttrs == null)
                    {
                        CheckIconAttrs = new ImageAttributes();
                    }
                    CheckIconAttrs = attrs.CheckIconAttrs.Clone() as ImageAttributes;
                }
                if (attrs.InformationIconAttrs != null)
                {
                    if (InformationIconAttrs == null)
                    {
                        InformationIconAttrs = new TextItem.InformationIconAttributes();
                    }
                    InformationIconAttrs = attrs.InformationIconAttrs.Clone() as InformationIconAttributes;
                }
            }
            /// <summary>
            /// Same merge rule as SetAttributesForImageTextIcon, applied to the control and
            /// animation groups. Null groups in attrs keep the current value.
            /// </summary>
            private void SetAttributesForComponents(Attributes attrs)
            {
                if (attrs.ProgressBarViewAttrs != null)
                {
                    if (ProgressBarViewAttrs == null)
                    {
                        ProgressBarViewAttrs = new TextItem.ProgressBarViewAttributes();
                    }
                    ProgressBarViewAttrs = attrs.ProgressBarViewAttrs.Clone() as ProgressBarViewAttributes;
                }
                if (attrs.SwitchViewAttrs != null)
                {
                    if (SwitchViewAttrs == null)
                    {
                        SwitchViewAttrs = new TextItem.SwitchViewAttributes();
                    }
                    SwitchViewAttrs = attrs.SwitchViewAttrs.Clone() as SwitchViewAttributes;
                }
                if (attrs.SliderViewAttrs != null)
                {
                    if (SliderViewAttrs == null)
                    {
                        SliderViewAttrs = new TextItem.SliderViewAttributes();
                    }
                    SliderViewAttrs = attrs.SliderViewAttrs.Clone() as SliderViewAttributes;
                }
                if (attrs.CheckBoxViewAttrs != null)
                {
                    if (CheckBoxViewAttrs == null)
                    {
                        CheckBoxViewAttrs = new TextItem.CheckBoxViewAttributes();
                    }
                    CheckBoxViewAttrs = attrs.CheckBoxViewAttrs.Clone() as CheckBoxViewAttributes;
                }
                if (attrs.AnimationAttrs != null)
                {
                    if (AnimationAttrs == null)
                    {
                        AnimationAttrs = new TextItem.AnimationAttributes();
                    }
                    AnimationAttrs = attrs.AnimationAttrs.Clone() as AnimationAttributes;
                }
            }
        }

        /// <summary>
        /// Used for setting TextItem's ComponentTypes.
        /// None: no component, ProgressBar: progress bar component, Switch: switch component, Slider: slider component.
        /// </summary>
        public enum ComponentTypes
        {
            /// <summary>
            /// None must stay 0, because an unset ComponentTypes field defaults to 0 and is read as
            /// having no component.
            /// </summary>
            None = 0, ProgressBar, Switch, Slider
        };

        /// <summary>
        /// Normal is 0, so an unassigned state reads as Normal.
        /// </summary>
        internal enum CurrentState
        {
            Normal = 0,
            Focused,
            Selected
        };

        /// <summary>
        /// Used for setting TextItem's MainIconTypes.
        /// Small: Main icon is small size.In this type, there is icon text, label color can be changed.
        /// Large: Main icon is large size.In this type, label text, sub text1 and sub text2 texts can be set.
        /// </summary>
        public enum MainIconTypes
        {
            /// <summary>
            /// Small is 0, so an unassigned field reads as the small icon type.
            /// </summary>
            Small = 0, Large
        };

        /// <summary>
        /// Used for setting TextItem's NormalTypes.
        /// Default type.TextItem has main text and sub text 1 and sub text 2
        /// Optional type.TextItem has icon text, check icon, information icon, contents. 
        /// Among those icon text, main text, sub text 1 and sub text 2 are in text format. 
        /// </summary>
        public enum NormalTypes
        {
            /// <summary>
            /// Default is 0 and is what an unassigned field holds.
            /// </summary>
            Default = 0, Optional
        };

        /// <summary>
        /// Used for setting TextItem's SelectedStates.
        /// UnSelected: Main icon of TextItem is not selected.
        /// Selected: Main icon of TextItem is selected.
        /// </summary>
        public enum SelectedStates
        {
            /// <summary>
            /// UnSelected is 0, so a new value starts unselected.
            /// </summary>
            UnSelected = 0, Selected
        };

        /// <summary>
        /// Used for setting TextItem's SelectedTypes.
        /// Default type.Main icon is not displayed on the left side of the TextItem.
        /// Optional type.An icon is displayed on the left side of the Text Item.
        /// </summary>
        public enum SelectedTypes
        {
            /// <summary>
            /// Default is 0 and is what an unassigned field holds.
            /// </summary>
            Default = 0, Optional
        };

        /// <summary>
        /// The values are numbered in order from 0. Inserting a member in the middle shifts the
        /// numbers of every later member, so append new members at the end.
        /// </summary>
        internal enum TypeState
        {
            None = 0,
            WhiteSingleline01,
            WhiteSingleline01_Expand,
            WhiteSingleline02,
            WhiteSingleline02_Expand,
            WhiteSingleline03,
            WhiteSingleline04,
            WhiteSingleline05,
            WhiteSingleline06,
            WhiteSingleline07,
            WhiteMultiline01,
            WhiteMultiline01_Expand,
            WhiteMultiline02,
            WhiteMultiline03,
            _Unknown = None
        };
    }
}
