/*
 * Creates the check box and the animation players on demand and merges a caller-supplied
 * Attributes into the item's stored textItemAttrs. UpdateAttributes hands each part to its own
 * method. Each method skips a part that is null in the input, creates the stored counterpart if it
 * is missing, and copies only the non-null fields, so a partial Attributes changes only what it
 * sets. Image, background and component fields are stored by reference, while the four text
 * attribute sets are replaced by clones. UpdateBGImage later reads the merged BGImageAttrs per
 * state.
 */
using System.Diagnostics;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Binding.Internals;

namespace Tizen.TV.NUI {
    public partial class TextItem : Control {
        /// <summary>
        /// Created only for an editable item that has no check box yet. It is placed by its
        /// top-left corner against rootView's top-left, so its Position is an offset from that
        /// corner.
        /// </summary>
        void InitializeCheckBox() {
            if(checkBox == null && isEditabled) {
                TNLog.I("create CheckBox");
                checkBox = new CheckBox() {
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    HeightResizePolicy = ResizePolicyType.Fixed,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.TopLeft,
                    PivotPoint = PivotPoint.TopLeft
                };
                rootView.Add(checkBox);
            }
        }

        /// <summary>
        /// Each player is created once and reused on later calls. The focus and select players get
        /// only a motion type here, while the dim players are bound to rootView when constructed.
        /// </summary>
        void InitializeAnimation() {
            TNLog.I("Create Animation");
            if(focusInAni == null) {
                focusInAni = new AnimationPlayer(AnimatorType.NUIAnimator) {
                    MotionType = TVMotionType.FocusIn,
                };
            }
            if(focusOutAni == null) {
                focusOutAni = new AnimationPlayer(AnimatorType.NUIAnimator) {
                    MotionType = TVMotionType.FocusOut,
                };
                // The Finished handler is attached only when the player is created, so calling
                // this again does not subscribe OnFocusOutAniFinished a second time.
                focusOutAni.Finished += OnFocusOutAniFinished;
            }
            if(dimInAni == null) {
                dimInAni = new AnimationPlayer(rootView, TVMotionType.DimIn, AnimatorType.NUIAnimator);
            }
            if(dimOutAni == null) {
                dimOutAni = new AnimationPlayer(rootView, TVMotionType.DimOut, AnimatorType.NUIAnimator);
            }
            if(selectedInAni == null) {
                selectedInAni = new AnimationPlayer(AnimatorType.NUIAnimator) {
                    MotionType = TVMotionType.SelectIn,
                };
            }
            if(selectedOutAni == null) {
                selectedOutAni = new AnimationPlayer(AnimatorType.NUIAnimator) {
                    MotionType = TVMotionType.SelectOut,
                };
            }
        }

        /// <summary>
        /// A null argument leaves all stored attributes unchanged. textItemAttrs must already
        /// exist, because every part method dereferences it without checking.
        /// </summary>
        void UpdateAttributes(Attributes attrs) {
            TNLog.I("Update Attributes");
            if(attrs == null) return;

            UpdateBGViewAttrs(attrs);
            UpdateListLineViewAttrs(attrs);
            UpdateMainIconAttrs(attrs);
            UpdateCheckIconAttrs(attrs);
            UpdateInformationIconAttrs(attrs);
            UpdateMainTextAttrs(attrs);
            UpdateSubText1Attrs(attrs);
            UpdateSubText2Attrs(attrs);
            UpdateIconTextAttrs(attrs);
            UpdateComponentsAttrs(attrs);
            UpdateAnimationAttrs(attrs);
            UpdateInternalAttrs(attrs);
        }

        /// <summary>
        /// The arrays are stored by reference, so later changes to the caller's arrays also show up
        /// in the stored attributes.
        /// </summary>
        void UpdateBGViewAttrs(Attributes attrs) {
            if(attrs.BGImageAttrs == null) return;
            if(textItemAttrs.BGImageAttrs == null) {
                textItemAttrs.BGImageAttrs = new BGImageAttributes();
            }

            TNLog.I("Update BGView Attributes");
            // Each field is replaced only when supplied; for example, passing just URLArray keeps
            // the earlier Border, Size and BorderFor9Patch.
            if(attrs.BGImageAttrs.URLArray != null) {
                textItemAttrs.BGImageAttrs.URLArray = attrs.BGImageAttrs.URLArray;
            }
            if(attrs.BGImageAttrs.Border != null) {
                textItemAttrs.BGImageAttrs.Border = attrs.BGImageAttrs.Border;
            }

            if(attrs.BGImageAttrs.Size != null) {
                textItemAttrs.BGImageAttrs.Size = attrs.BGImageAttrs.Size;
            }

            if(attrs.BGImageAttrs.BorderFor9Patch != null) {
                textItemAttrs.BGImageAttrs.BorderFor9Patch = attrs.BGImageAttrs.BorderFor9Patch;
            }
        }

        /// <summary>
        /// The list line image follows the same rule: only a supplied URL or size overwrites the
        /// stored value.
        /// </summary>
        void UpdateListLineViewAttrs(Attributes attrs) {
            if(attrs.ListLineImageAttrs == null) return;
            if(textItemAttrs.ListLineImageAttrs == null) {
                textItemAttrs.ListLineImageAttrs = new ImageAttributes();
            }

            TNLog.I("Update ListLineView Attributes");
            if(attrs.ListLineImageAttrs.ResourceURL != null) {
                textItemAttrs.ListLineImageAttrs.ResourceURL = attrs.ListLineImageAttrs.ResourceURL;
            }
            if(attrs.ListLineImageAttrs.Size != null) {
                textItemAttrs.ListLineImageAttrs.Size = attrs.ListLineImageAttrs.Size;
            }
        }

        /// <summary>
        /// Size, position and URL of the main icon are merged field by field, so any that are
        /// omitted keep their earlier values.
        /// </summary>
        void UpdateMainIconAttrs(Attributes attrs) {
            if(attrs.MainIconAttrs == null) return;
            if(textItemAttrs.MainIconAttrs == null) {
                textItemAttrs.MainIconAttrs = new ImageAttributes();
            }

            TNLog.I("Update MainIcon Attributes");
            if(attrs.MainIconAttrs.Size != null) {
                textItemAttrs.MainIconAttrs.Size = attrs.MainIconAttrs.Size;
            }
            if(attrs.MainIconAttrs.Position != null) {
                textItemAttrs.MainIconAttrs.Position = attrs.MainIconAttrs.Position;
            }
            if(attrs.MainIconAttrs.ResourceURL != null) {
                textItemAttrs.MainIconAttrs.ResourceURL = attrs.MainIconAttrs.ResourceURL;
            }
        }

        /// <summary>
        /// Unlike the image parts, the whole text set is replaced by a clone of the input, so its
        /// unset fields are not merged with earlier values. The TextAttributes created just above
        /// is overwritten at once, and the as-cast stores null if Clone returns something that is
        /// not a TextAttributes.
        /// </summary>
        void UpdateMainTextAttrs(Attributes attrs) {
            if(attrs.MainTextAttrs == null) return;
            if(textItemAttrs.MainTextAttrs == null) {
                textItemAttrs.MainTextAttrs = new TextAttributes();
            }

            TNLog.I("Update MainText Attributes");
            textItemAttrs.MainTextAttrs = (attrs.MainTextAttrs.Clone() as TextAttributes);
        }

        /// <summary>
        /// Replaced wholesale by a clone, like the main text attributes.
        /// </summary>
        void UpdateSubText1Attrs(Attributes attrs) {
            if(attrs.SubText1Attrs == null) return;
            if(textItemAttrs.SubText1Attrs == null) {
                textItemAttrs.SubText1Attrs = new TextAttributes();
            }

            TNLog.I("Update SubText1 Attributes");
            textItemAttrs.SubText1Attrs = (attrs.SubText1Attrs.Clone() as TextAttributes);
        }

        /// <summary>
        /// Replaced wholesale by a clone; earlier SubText2 values are discarded.
        /// </summary>
        void UpdateSubText2Attrs(Attributes attrs) {
            if(attrs.SubText2Attrs == null) return;
            if(textItemAttrs.SubText2Attrs == null) {
                textItemAttrs.SubText2Attrs = new TextAttributes();
            }

            TNLog.I("Update SubText2 Attributes");
            textItemAttrs.SubText2Attrs = (attrs.SubText2Attrs.Clone() as TextAttributes);
        }

        /// <summary>
        /// Replaced wholesale by a clone; earlier IconText values are discarded.
        /// </summary>
        void UpdateIconTextAttrs(Attributes attrs) {
            if(attrs.IconTextAttrs == null) return;
            if(textItemAttrs.IconTextAttrs == null) {
                textItemAttrs.IconTextAttrs = new TextAttributes();
            }

            TNLog.I("Update IconText Attributes");
            textItemAttrs.IconTextAttrs = (attrs.IconTextAttrs.Clone() as TextAttributes);
        }

        /// <summary>
        /// Check icon size, position and URL are merged field by field like the main icon.
        /// </summary>
        void UpdateCheckIconAttrs(Attributes attrs) {
            if(attrs.CheckIconAttrs == null) return;
            if(textItemAttrs.CheckIconAttrs == null) {
                textItemAttrs.CheckIconAttrs = new ImageAttributes();
            }

            TNLog.I("Update CheckIcon Attributes");
            if(attrs.CheckIconAttrs.Size != null) {
                textItemAttrs.CheckIconAttrs.Size = attrs.CheckIconAttrs.Size;
            }
            if(attrs.CheckIconAttrs.Position != null) {
                textItemAttrs.CheckIconAttrs.Position = attrs.CheckIconAttrs.Position;
            }
            if(attrs.CheckIconAttrs.ResourceURL != null) {
                textItemAttrs.CheckIconAttrs.ResourceURL = attrs.CheckIconAttrs.ResourceURL;
            }
        }

        /// <summary>
        /// Icons are merged index by index, and a null input entry leaves that index untouched.
        /// Writes go into elements of the stored IconAttributesArray, so an element must already
        /// exist at each index processed.
        /// </summary>
        void UpdateInformationIconAttrs(Attributes attrs) {
            if(attrs.InformationIconAttrs == null) return;
            if(textItemAttrs.InformationIconAttrs == null) {
                textItemAttrs.InformationIconAttrs = new InformationIconAttributes();
            }

            TNLog.I("Update InformationIcon Attributes");
            if(attrs.InformationIconAttrs.IconAttributesArray != null) {
                // Example: six input entries with a limit of 4 update indices 0 to 3 and ignore
                // the last two.
                int length = attrs.InformationIconAttrs.IconAttributesArray.Length;
                TNLog.I("IconAttributesArray, length = " + length);

                if(length > informationIconMaxCount) {
                    length = informationIconMaxCount;//Only four icons are allowed
                }
                for(int i = 0; i < length; i++) {
                    TNLog.I("i = " + i);
                    if(attrs.InformationIconAttrs.IconAttributesArray[i] != null) {
                        if(attrs.InformationIconAttrs.IconAttributesArray[i].Size != null) {
                            textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size = attrs.InformationIconAttrs.IconAttributesArray[i].Size;
                        }
                        if(attrs.InformationIconAttrs.IconAttributesArray[i].Position != null) {
                            textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Position = attrs.InformationIconAttrs.IconAttributesArray[i].Position;
                        }
                        if(attrs.InformationIconAttrs.IconAttributesArray[i].ResourceURL != null) {
                            textItemAttrs.InformationIconAttrs.IconAttributesArray[i].ResourceURL = attrs.InformationIconAttrs.IconAttributesArray[i].ResourceURL;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The progress bar settings, size and position are merged individually, and the stored
        /// container is created when first needed.
        /// </summary>
        void UpdateComponentsAttrsForProgressBar(Attributes attrs) {
            if(attrs.ProgressBarViewAttrs != null) {
                if(textItemAttrs.ProgressBarViewAttrs == null) {
                    textItemAttrs.ProgressBarViewAttrs = new ProgressBarViewAttributes();
                }

                TNLog.I("Update ProgressBar Attributes");
                if(attrs.ProgressBarViewAttrs.ProgressBarAttrs != null) {
                    textItemAttrs.ProgressBarViewAttrs.ProgressBarAttrs = attrs.ProgressBarViewAttrs.ProgressBarAttrs;
                }
                if(attrs.ProgressBarViewAttrs.Size != null) {
                    textItemAttrs.ProgressBarViewAttrs.Size = attrs.ProgressBarViewAttrs.Size;
                }
                if(attrs.ProgressBarViewAttrs.Position != null) {
                    textItemAttrs.ProgressBarViewAttrs.Position = attrs.ProgressBarViewAttrs.Position;
                }
            }
        }

        /// <summary>
        /// The same field-by-field merge applies to the switch settings, size and position.
        /// </summary>
        void UpdateComponentsAttrsForSwitch(Attributes attrs) {
            if(attrs.SwitchViewAttrs != null) {
                if(textItemAttrs.SwitchViewAttrs == null) {
                    textItemAttrs.SwitchViewAttrs = new SwitchViewAttributes();
                }

                TNLog.I("Update Switch Attributes");
                if(attrs.SwitchViewAttrs.SwitchAttrs != null) {
                    textItemAttrs.SwitchViewAttrs.SwitchAttrs = attrs.SwitchViewAttrs.SwitchAttrs;
                }
                if(attrs.SwitchViewAttrs.Size != null) {
                    textItemAttrs.SwitchViewAttrs.Size = attrs.SwitchViewAttrs.Size;
                }
                if(attrs.SwitchViewAttrs.Position != null) {
                    textItemAttrs.SwitchViewAttrs.Position = attrs.SwitchViewAttrs.Position;
                }
            }
        }

        /// <summary>
        /// The same field-by-field merge applies to the slider settings, size and position.
        /// </summary>
        void UpdateComponentsAttrsForSlider(Attributes attrs) {
            if(attrs.SliderViewAttrs != null) {
                if(textItemAttrs.SliderViewAttrs == null) {
                    textItemAttrs.SliderViewAttrs = new SliderViewAttributes();
                }

                TNLog.I("Update Slider Attributes");
                if(attrs.SliderViewAttrs.SliderAttrs != null) {
                    textItemAttrs.SliderViewAttrs.SliderAttrs = attrs.SliderViewAttrs.SliderAttrs;
                }
                if(attrs.SliderViewAttrs.Size != null) {
                    textItemAttrs.SliderViewAttrs.Size = attrs.SliderViewAttrs.Size;
                }
                if(attrs.SliderViewAttrs.Position != null) {
                    textItemAttrs.SliderViewAttrs.Position = attrs.SliderViewAttrs.Position;
                }
            }
        }
    }
}
