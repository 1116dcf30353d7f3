/*
 * Builds TextItem's child views and repositions its component controls for the current UI
 * direction. Each initializer creates one NUI view with fixed or parent-relative sizing and
 * pivot-based positioning, names it, and adds it to a container. The background goes on the item
 * itself, most children go on rootView, and information icons go on informationRootView, so those
 * containers must exist before the initializers that use them. Most initializers return when their
 * view already exists and can be called repeatedly; the background and information root view
 * initializers have no such check. The relayout methods follow the same mirror-and-negate pattern
 * as the direction handling.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{

    public partial class TextItem
    {

        /// <summary>
        /// Centered in the item and sent below its siblings with LowerToBottom, so it sits behind
        /// the item's other direct children. Each call creates and adds another background view.
        /// </summary>
        private void InitializeBGView()
        {
            TNLog.I("Create BGView");
            backgroundView = new ImageView
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Name = "BgView"
            };
            this.Add(backgroundView);
            backgroundView.LowerToBottom();
        }

        /// <summary>
        /// Created at most once, and only when the list line is enabled. Its width follows rootView
        /// while its height is fixed, and it is anchored to rootView's bottom-left corner.
        /// </summary>
        private void InitializeListLineView()
        {
            if (listLineView == null && isListLineEnabled)
            {
                TNLog.I("Create ListLineView");
                listLineView = new ImageView
                {
                    WidthResizePolicy = ResizePolicyType.SizeRelativeToParent,
                    HeightResizePolicy = ResizePolicyType.Fixed,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.BottomLeft,
                    PivotPoint = PivotPoint.BottomLeft,
                    Name = "ListLineView"
                };
                rootView.Add(listLineView);
            }
        }


        /// <summary>
        /// Returns if the icon already exists. After it is added, RaiseToTop places it above the
        /// siblings already in rootView.
        /// </summary>
        private void InitializeMainIcon()
        {
            if (mainIcon != null)
            {
                return;
            }

            TNLog.I("Create MainIcon");
            mainIcon = new ImageView
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "MainIcon"
            };
            rootView.Add(mainIcon);
            mainIcon.RaiseToTop();
        }
        /// <summary>
        /// MatchSystemLanguageDirection lets the label lay out its text by the system language
        /// direction. This is separate from the pivot-based mirroring done by the relayout methods.
        /// </summary>
        private void InitializeMainText()
        {
            if (mainText != null)
            {
                return;
            }

            TNLog.I("Create MainText");
            mainText = new TextLabel
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "MainText",
                MatchSystemLanguageDirection = true
            };
            rootView.Add(mainText);
        }

        private void InitializeSubText1()
        {
            if (subText1 != null)
            {
                return;
            }

            // Under the WhiteSingleline05 style the label is created only when sub text content
            // exists; under other styles it is always created.
            TypeState stateType = StyleTypeState();
            if (stateType == TypeState.WhiteSingleline05 && subText1Content == null)
            {
                return;
            }

            TNLog.I("Create SubText1");
            subText1 = new TextLabel
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "SubText1",
                MatchSystemLanguageDirection = true
            };
            rootView.Add(subText1);

            // Under that style, the main text size and scrolling are recomputed now that SubText1
            // is present.
            if (stateType == TypeState.WhiteSingleline05)
            {
                ApplyMainTextSize();
                UpdateMainTextScroll();
            }
        }

        private void InitializeSubText2()
        {
            if (subText2 != null)
            {
                return;
            }

            TNLog.I("Create SubText2");
            subText2 = new TextLabel
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "SubText2",
                MatchSystemLanguageDirection = true
            };
            rootView.Add(subText2);
        }

        private void InitializeIconText()
        {
            if (iconText != null)
            {
                return;
            }

            TNLog.I("Create IconText");
            iconText = new TextLabel
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "IconText",
                MatchSystemLanguageDirection = true
            };
            rootView.Add(iconText);
            iconText.RaiseToTop();
        }

        private void InitializeCheckIcon()
        {
            if (checkIcon != null)
            {
                return;
            }

            TNLog.I("Create CheckIcon");
            checkIcon = new ImageView
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "CheckIcon"
            };
            rootView.Add(checkIcon);
            checkIcon.RaiseToTop();
        }

        /// <summary>
        /// Fills rootView and is centered in it. It hosts the information icons and is the target
        /// of the selection PositionX animations. Each call creates and adds a new view.
        /// </summary>
        private void InitializeInformationRootView()
        {
            TNLog.I("Create InformationRootView");
            informationRootView = new View
            {
                WidthResizePolicy = ResizePolicyType.SizeRelativeToParent,
                HeightResizePolicy = ResizePolicyType.SizeRelativeToParent,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Name = "InformationRootView"
            };
            rootView.Add(informationRootView);
        }

        /// <summary>
        /// Rebuilds the information icon views to match the URL array. A null array leaves the
        /// current icons in place. A length above informationIconMaxCount is logged and ignored,
        /// which also keeps the current icons.
        /// </summary>
        private void InitializeInformationIcon()
        {
            if (informationIconURLArray == null)
            {
                return;
            }

            int urlArrayLength = informationIconURLArray.Length;
            TNLog.I("Create InformationIcon, urlArrayLength = " + urlArrayLength);
            if (urlArrayLength < 0 || urlArrayLength > informationIconMaxCount)
            {
                TNLog.I("urlArrayLength is out of range.");
                return;
            }

            int newLength = 0;
            // Existing icons are removed from informationRootView, disposed and cleared before new
            // ones are made, so the icon count ends equal to the URL count. Example: 2 old icons
            // and 3 URLs give 2 disposals and 3 new views.
            if (informationIconArray == null)
            {
                newLength = urlArrayLength;
            }
            else
            {
                int iconArrayLength = informationIconArray.Length;
                TNLog.I("iconArrayLength = " + iconArrayLength + ", urlArrayLength = " + urlArrayLength);
                
                for (int index = 0; index < iconArrayLength; index++)
                {
                    informationRootView.Remove(informationIconArray[index]);
                    informationIconArray[index].Dispose();
                    informationIconArray[index] = null;
                }
                informationIconArray = null;
                newLength = urlArrayLength;
            }
            TNLog.I("newLength = " + newLength);
            // An empty URL array leaves informationIconArray null, which RelayoutInformationIcon
            // treats as nothing to do.
            if (newLength > 0)
            {
                informationIconArray = new ImageView[newLength];
                for (int index = 0; index < newLength; index++)
                {
                    // New icons get a fixed size and a top-left anchor, and no image is set on
                    // them here. RelayoutInformationIcon re-anchors them for RTL.
                    informationIconArray[index] = new ImageView
                    {
                        WidthResizePolicy = ResizePolicyType.Fixed,
                        HeightResizePolicy = ResizePolicyType.Fixed,
                        PositionUsesPivotPoint = true,
                        ParentOrigin = ParentOrigin.TopLeft,
                        PivotPoint = PivotPoint.TopLeft
                    };
                    informationIconArray[index].RaiseToTop();
                    informationRootView.Add(informationIconArray[index]);
                }
            }
        }

        /// <summary>
        /// Mirrors SubText2 for the current direction. RTL anchors it to its parent's top-right
        /// corner and LTR to the top-left, and both negate PositionX so the gap from the leading
        /// edge is kept. It must run once per actual direction change, because a second run would
        /// undo the negation.
        /// </summary>
        private void RelayoutSubText2()
        {
            if (subText2 == null)
            {
                return;
            }

            // Set before either branch so the pivot, not the view's top-left corner, is placed at
            // the position offset.
            subText2.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                subText2.ParentOrigin = ParentOrigin.TopRight;
                subText2.PivotPoint = PivotPoint.TopRight;
                subText2.PositionX = -subText2.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                subText2.ParentOrigin = ParentOrigin.TopLeft;
                subText2.PivotPoint = PivotPoint.TopLeft;
                subText2.PositionX = -subText2.PositionX;
            }
        }
        /// <summary>
        /// Same mirroring as RelayoutSubText2, applied to the icon text label; returns if the label
        /// was never created.
        /// </summary>
        private void RelayoutIconText()
        {
            if (iconText == null)
            {
                return;
            }

            iconText.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                iconText.ParentOrigin = ParentOrigin.TopRight;
                iconText.PivotPoint = PivotPoint.TopRight;
                iconText.PositionX = -iconText.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                iconText.ParentOrigin = ParentOrigin.TopLeft;
                iconText.PivotPoint = PivotPoint.TopLeft;
                iconText.PositionX = -iconText.PositionX;
            }
        }

        /// <summary>
        /// Same mirroring for the check icon; a missing check icon is skipped.
        /// </summary>
        private void RelayoutCheckIcon()
        {
            if (checkIcon == null)
            {
                return;
            }

            checkIcon.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                checkIcon.ParentOrigin = ParentOrigin.TopRight;
                checkIcon.PivotPoint = PivotPoint.TopRight;
                checkIcon.PositionX = -checkIcon.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                checkIcon.ParentOrigin = ParentOrigin.TopLeft;
                checkIcon.PivotPoint = PivotPoint.TopLeft;
                checkIcon.PositionX = -checkIcon.PositionX;
            }
        }
        /// <summary>
        /// Mirrors the progress bar, if present, the same way as the text and icon children.
        /// </summary>
        private void RelayoutProgressBar()
        {
            if (progressBar == null)
            {
                return;
            }

            progressBar.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                progressBar.ParentOrigin = ParentOrigin.TopRight;
                progressBar.PivotPoint = PivotPoint.TopRight;
                progressBar.PositionX = -progressBar.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                progressBar.ParentOrigin = ParentOrigin.TopLeft;
                progressBar.PivotPoint = PivotPoint.TopLeft;
                progressBar.PositionX = -progressBar.PositionX;
            }
        }

        /// <summary>
        /// Mirrors the switch control with the same anchor swap and PositionX negation.
        /// </summary>
        private void RelayoutSwitch()
        {
            if (switchObj == null)
            {
                return;
            }

            switchObj.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                switchObj.ParentOrigin = ParentOrigin.TopRight;
                switchObj.PivotPoint = PivotPoint.TopRight;
                switchObj.PositionX = -switchObj.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                switchObj.ParentOrigin = ParentOrigin.TopLeft;
                switchObj.PivotPoint = PivotPoint.TopLeft;
                switchObj.PositionX = -switchObj.PositionX;
            }
        }

        /// <summary>
        /// Mirrors the slider; a null slider is skipped, like the other components.
        /// </summary>
        private void RelayoutSlider()
        {
            if (slider == null)
            {
                return;
            }

            slider.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                slider.ParentOrigin = ParentOrigin.TopRight;
                slider.PivotPoint = PivotPoint.TopRight;
                slider.PositionX = -slider.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                slider.ParentOrigin = ParentOrigin.TopLeft;
                slider.PivotPoint = PivotPoint.TopLeft;
                slider.PositionX = -slider.PositionX;
            }
        }

        /// <summary>
        /// Each component relayout returns on null, so only the controls this item actually holds
        /// are moved.
        /// </summary>
        private void RelayoutComponent()
        {
            RelayoutProgressBar();
            RelayoutSwitch();
            RelayoutSlider();
        }

    }
}
