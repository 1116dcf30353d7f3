/*
 * Builds and runs the footer strip of a content browser: one horizontal row with a title and
 * information text area on the left and up to three drop-down buttons (filter, sort, options) on
 * the right. The constructor fills shared label arrays in MCGlobal and subscribes to EventMediator
 * events. RenderView then builds the layouts, and UpdateButton, the event handlers and the Show,
 * Hide, Add and Remove calls must run only after it, because they use the layouts it creates.
 * Device type decides which buttons show and how width is split, and every resize moves the same
 * amount from one area to the other. The bound view model feeds MCFootModel data into update, and
 * button keys or clicks open modal views through MCRouter, while DestroyView undoes the
 * subscriptions and disposes every component.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Binding;
using Tizen.TV.Service.Flux.SAF;
using TextResources;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.Service.MyContents.MCCommonDefine;
using static Tizen.TV.Service.MyContents.Interop;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Holds every footer widget in fields so that the event handlers, UpdateButton and the view
    /// lifecycle calls can reach the same instances that RenderView built.
    /// </summary>
    public class MCFootView : FluxView
    {

        /// <summary>
        /// Container passed to the constructor. RenderView and AddView add InfoAndButtonLayout to
        /// it, so it must be non-null before either of them runs.
        /// </summary>
        Layout parentLayout = null;
        /// <summary>
        /// Right-hand horizontal area that holds the three button slots; whenever its width shrinks
        /// by some amount, inforAreaView grows by the same amount.
        /// </summary>
        Layout buttonbgLayout;
        /// <summary>
        /// Top-level row created by RenderView; createInformation adds inforAreaView to it first
        /// and createBt then adds buttonbgLayout.
        /// </summary>
        Layout InfoAndButtonLayout;
        /// <summary>
        /// Slot layouts for the filter, sort and option buttons, in that order. A button is added
        /// to or taken out of the footer by showing or hiding its slot, never by removing the
        /// button.
        /// </summary>
        Layout buttonLayout1 = null;
        Layout buttonLayout2 = null;
        Layout buttonLayout3 = null;
        /// <summary>
        /// Vertical text area with titleText above informationText.
        /// </summary>
        Layout inforAreaView;

        /// <summary>
        /// The Name values "FilterBy", "SortBy" and "Options" given to these buttons are the keys
        /// that the key, click, focus and SetFocus handlers compare against.
        /// </summary>
        ButtonDropDown filterBtn = null;
        ButtonDropDown sortBtn = null;
        ButtonDropDown optionBtn = null;

        /// <summary>
        /// Created only when a parent is given; enterOptionView reads its ContentType, and BindCmd
        /// connects it to update.
        /// </summary>
        MCFootViewModel footViewmodel;

        /// <summary>
        /// Title line and the information line under it; update writes both, and onClearInformation
        /// blanks them.
        /// </summary>
        TextBox titleText;
        TextBox informationText;

        /// <summary>
        /// Holds the label last spoken by button_FocusGained.
        /// </summary>
        string voiceText = "";

        /// <summary>
        /// constructors, parent don't have add to the parent layout inside
        /// </summary>
        /// <param name="parent">The parent layout to renderview what componens of object in. default is null</param>
        public MCFootView(Layout parent = null)
        {
            // Without a parent nothing else is set up: no label arrays, no event subscriptions and
            // no view model, so the footer then never reacts to events or to model changes.
            parentLayout = parent;
            if (parent != null)
            {
                MCLogger.E("parentLayout is valid");

                // Label arrays shared through the MCGlobal singleton, and each construction with a
                // parent overwrites them. Every filter array starts with all, videos and photos at
                // indexes 0 to 2, and all but the Ptp one add music at 3. The Pvr variants add a
                // recorded entry at 4, and the Aot variants add a document entry after that, so
                // PvrAot has six entries.
                MCGlobal.GetInstance().PvrFilterByText = new string[] { TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION,
                                                                        TextResources.TextResources.Resources.COM_SID_VIDEOS,
                                                                        TextResources.TextResources.Resources.COM_SID_PHOTOS,
                                                                        TextResources.TextResources.Resources.COM_TV_SID_MUSIC,
                                                                        TextResources.TextResources.Resources.COM_RECORDED_KR_CONTENT
                                                                        };

                MCGlobal.GetInstance().PvrAotFilterByText = new string[] { TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION,
                                                                        TextResources.TextResources.Resources.COM_SID_VIDEOS,
                                                                        TextResources.TextResources.Resources.COM_SID_PHOTOS,
                                                                        TextResources.TextResources.Resources.COM_TV_SID_MUSIC,
                                                                        TextResources.TextResources.Resources.COM_RECORDED_KR_CONTENT,
                                                                        TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_DOCUMENT
                                                                        };

                MCGlobal.GetInstance().FilterByText = new string[] { TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION,
                                                                TextResources.TextResources.Resources.COM_SID_VIDEOS,
                                                                TextResources.TextResources.Resources.COM_SID_PHOTOS,
                                                                TextResources.TextResources.Resources.COM_TV_SID_MUSIC,
                                                                };

                MCGlobal.GetInstance().AotFilterByText = new string[] { TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION,
                                                                TextResources.TextResources.Resources.COM_SID_VIDEOS,
                                                                TextResources.TextResources.Resources.COM_SID_PHOTOS,
                                                                TextResources.TextResources.Resources.COM_TV_SID_MUSIC,
                                                                TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_DOCUMENT
                                                                };

                // Both sort arrays hold title at 0 and date at 1, and only the Pvr one adds
                // channel at 2, so SortByLastIndex 0, which UpdateButton forces for DLNA and some
                // PTP sources, names title in either.
                MCGlobal.GetInstance().PvrSortText = new string[] { TextResources.TextResources.Resources.COM_SID_TITLE,
                                                                TextResources.TextResources.Resources.COM_SID_DATE,
                                                                TextResources.TextResources.Resources.COM_SID_CHANNEL_KR_SPACE
                                                                };

                MCGlobal.GetInstance().SortText = new string[] { TextResources.TextResources.Resources.COM_SID_TITLE,
                                                                TextResources.TextResources.Resources.COM_SID_DATE
                                                                 };

                MCGlobal.GetInstance().PtpFilterByText = new string[] { TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION,
                                                                TextResources.TextResources.Resources.COM_SID_VIDEOS,
                                                                TextResources.TextResources.Resources.COM_SID_PHOTOS
                                                                };

                // Each subscription here has a matching Remove in DestroyView. Several handlers
                // use inforAreaView and buttonbgLayout without null checks, so these events must
                // not fire before RenderView has built them.
                EventMediator.On("SetFocus", onSetFocus);
                EventMediator.On("SortChange", onSortChange);
                EventMediator.On("FilterChange", onFilterChange);
                EventMediator.On("ClearInfor", onClearInformation);
                EventMediator.On("RootNoContent", onRootNoContent);
                EventMediator.On("FilterNoContent", onFilterNoContent);
                EventMediator.On("EnterUhd", onEnterUhd);
                EventMediator.On("ExitUhd", onExitUhd);
                EventMediator.On("RootExistContent", onRootWithContent);

                // BindCmd registers update as the callback that receives MCFootModel values from
                // the view model.
                footViewmodel = new MCFootViewModel();
                footViewmodel.BindCmd(update);
            }
            else
            {
                MCLogger.E("parentLayout is null, return");
            }
        }

        /// <summary>
        /// UHD mode hides the sort and option slots and leaves the filter slot's visibility
        /// unchanged.
        /// </summary>
        private void onEnterUhd(object o)
        {
            MCLogger.E($"onEnterUhd :");
            buttonLayout2?.Hide();
            buttonLayout3?.Hide();

            // Adds FOOT_VARIABLE_MAX_WIDTH to the text area and takes the same amount off the
            // button area, so the two widths still add up to FOOT_INFOR_AREA_WIDTH +
            // FOOT_BUTTON_BG_WIDTH; both keep FOOT_MAX_WIDTH as their maximum.
            inforAreaView.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

            buttonbgLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

            MCCommonFunction.UpdateLayout(InfoAndButtonLayout);
        }

        /// <summary>
        /// Reverses onEnterUhd: both slots show again and both areas go back to their base widths,
        /// the same split that createUSBButton and onRootWithContent set.
        /// </summary>
        private void onExitUhd(object o)
        {
            MCLogger.E($"onExitUhd :");
            buttonLayout2?.Show();
            buttonLayout3?.Show();

            inforAreaView.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

            buttonbgLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

            MCCommonFunction.UpdateLayout(InfoAndButtonLayout);
        }

        /// <summary>
        /// With nothing to list, only the options slot stays visible and the text area takes the
        /// larger FOOT_VARIABLE_MAX_WIDTH shift, the same layout as createSmartViewButton.
        /// </summary>
        private void onRootNoContent(object o)
        {
            MCLogger.E("onRootNoContent");

            buttonLayout1?.Hide();
            buttonLayout2?.Hide();
            buttonLayout3?.Show();

            inforAreaView.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

            buttonbgLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            MCCommonFunction.UpdateLayout(InfoAndButtonLayout);
            // Focus goes to the only visible button; because the filter and sort slots were just
            // hidden, leaving focus on either would point at an invisible button.
            FocusManager.Instance.SetCurrentFocusView(optionBtn);
        }

        /// <summary>
        /// Restores the full three-button footer at base widths, matching createUSBButton; focus is
        /// left where it is.
        /// </summary>
        private void onRootWithContent(object o)
        {
            MCLogger.E("");

            buttonLayout1?.Show();
            buttonLayout2?.Show();
            buttonLayout3?.Show();

            inforAreaView.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

            buttonbgLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            MCCommonFunction.UpdateLayout(InfoAndButtonLayout);
        }

        /// <summary>
        /// Picks a focus target when the current filter yields nothing. Mobile and PC SmartView
        /// sources get the options button, the only one createSmartViewButton leaves visible. Other
        /// sources get the filter button so that another filter can be chosen, and if filterBtn is
        /// null nothing is focused.
        /// </summary>
        private void onFilterNoContent(object o)
        {
            MCLogger.E($"onFilterNoContent");

            MCCommonDefine.DeviceType type = MCLaunchParamters.GetInstance().DeviceType;
            if (type == MCCommonDefine.DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW || type == MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW)
            {
                FocusManager.Instance.SetCurrentFocusView(optionBtn);
            }
            else if (filterBtn != null)
            {
                FocusManager.Instance.SetCurrentFocusView(filterBtn);
            }
        }

        /// <summary>
        /// Re-applies the device-specific footer after the source changes. resetFlag rebuilds the
        /// button labels from the stored indexes and raises FilterChange; without it only
        /// visibility, widths and the forced index resets below change. It requires RenderView
        /// first, and the USB and DLNA paths use filterBtn (USB also sortBtn) without null checks.
        /// </summary>
        public void UpdateButton(MCCommonDefine.DeviceType deviceType, bool resetFlag)
        {
            MCLogger.E($"UpdateButton deviceType: [{deviceType}]");
            if (MCCommonFunction.IsUSBDevice(deviceType))
            {
                createUSBButton();
                if (resetFlag)
                {
                    // Sets the label directly, then FilterChange reaches onFilterChange, which
                    // rebuilds the same label from the same index and stores it back, and other
                    // FilterChange subscribers get the current index.
                    filterBtn.Text = TextResources.TextResources.Resources.COM_SID_FILTER_BY + " : " + MCGlobal.GetInstance().getFilterByText()[MCGlobal.GetInstance().FilterByLastIndex];
                    sortBtn.Text = TextResources.TextResources.Resources.TV_SID_SORT_BY + " : " + MCGlobal.GetInstance().getSortText()[MCGlobal.GetInstance().SortByLastIndex];
                    EventMediator.Trigger("FilterChange", MCGlobal.GetInstance().FilterByLastIndex);
                }

                MCLogger.I("UpdateButton USB FilterByLastIndex = " + MCGlobal.GetInstance().FilterByLastIndex);
            }
            else if (MCCommonFunction.IsDLNADevice(deviceType))
            {
                MCLogger.E("UpdateButton DLNA button");
                createDLNAButton();
                // DLNA shows no sort button, so the sort index is forced to 0 whatever resetFlag
                // is, while the filter index is kept.
                MCGlobal.GetInstance().SortByLastIndex = 0;
                MCLogger.E("UpdateButton USB type");
                if (resetFlag)
                {
                    MCLogger.I("UpdateButton DLNA FilterByLastIndex = " + MCGlobal.GetInstance().FilterByLastIndex);

                    filterBtn.Text = TextResources.TextResources.Resources.COM_SID_FILTER_BY + " : " + MCGlobal.GetInstance().getFilterByText()[MCGlobal.GetInstance().FilterByLastIndex];
                    EventMediator.Trigger("FilterChange", MCGlobal.GetInstance().FilterByLastIndex);
                }

                // Reads filterBtn.Text even when resetFlag is false, so filterBtn must exist on
                // this path.
                MCLogger.E("UpdateButton will change filterBy with = " + filterBtn.Text);
            }
            else if (MCCommonFunction.IsSmartViewDevice(deviceType))
            {
                // SmartView only changes visibility and widths; stored indexes and labels stay as
                // they were.
                createSmartViewButton();
            }
            else if (MCCommonFunction.IsPTPDevice(deviceType))
            {
                // The IsGear360 check on the launch PTP address and bus splits PTP sources. A
                // matching device gets filter and options with the FOOT_VARIABLE_MIN_WIDTH shift;
                // any other device gets only options with the larger FOOT_VARIABLE_MAX_WIDTH
                // shift.
                if (MCDeviceProvider.GetInstance().IsGear360(MCLaunchParamters.GetInstance().PtpAddress, MCLaunchParamters.GetInstance().PtpBus))
                {
                    buttonLayout1?.Show();

                    if (resetFlag)
                    {
                        MCLogger.I("PTP update contentType, if the filterBy index is changed");
                        filterBtn.Text = TextResources.TextResources.Resources.COM_SID_FILTER_BY + " : " + MCGlobal.GetInstance().getFilterByText()[MCGlobal.GetInstance().FilterByLastIndex];
                        EventMediator.Trigger("FilterChange", MCGlobal.GetInstance().FilterByLastIndex);
                    }

                    buttonLayout3?.Show();
                    // The sort slot is hidden and its index reset to 0 only when sortBtn exists,
                    // which createBt ensures after RenderView.
                    if (sortBtn != null)
                    {
                        buttonLayout2.Hide();
                        MCGlobal.GetInstance().SortByLastIndex = 0;
                    }

                    inforAreaView.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    inforAreaView.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    inforAreaView.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

                    buttonbgLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    buttonbgLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    buttonbgLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                }
                else
                {
                    buttonLayout1?.Hide();
                    // Non-matching PTP sources lose the filter button, so the filter index is
                    // fixed at 2, the photos entry in every filter array the constructor builds.
                    // No FilterChange is raised and the filter label is not rewritten here.
                    MCGlobal.GetInstance().FilterByLastIndex = 2;

                    buttonLayout2?.Hide();
                    MCGlobal.GetInstance().SortByLastIndex = 0;
                    MCLogger.E("PTP update to check option button");

                    // The options slot is shown only when resetFlag is set; otherwise it keeps the
                    // visibility that createPTPButton or an earlier call gave it.
                    if (resetFlag)
                    {
                        MCLogger.E("PTP update to add option button");
                        buttonLayout3?.Show();
                    }

                    inforAreaView.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    inforAreaView.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    inforAreaView.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

                    buttonbgLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    buttonbgLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    buttonbgLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                }
            }
            // One relayout covers whichever branch ran; a device type that matches none of the
            // four checks reaches here with nothing changed.
            MCCommonFunction.UpdateLayout(InfoAndButtonLayout);
            MCLogger.E($"UpdateButton end");

        }

        /// <summary>
        /// Empties the information line. The title is set to a single space only while content
        /// exists, so a no-content title written by update stays visible.
        /// </summary>
        private void onClearInformation(object o)
        {
            informationText.Text = "";

            if (!MCGlobal.GetInstance().NoContentFlag)
            {
                titleText.Text = " ";
            }
        }

        /// <summary>
        /// Renders one MCFootModel. It clears both lines, writes the title, or the no-content text
        /// while MCGlobal.NoContentFlag is set, then fills the information line by item type.
        /// Folders show inforText1 alone, the types in the second check get the joined or reason
        /// text, and any other type leaves the line as it was cleared.
        /// </summary>
        private void update(MCFootModel footModel)
        {
            MCLogger.E($"update NoContentFlag [{MCGlobal.GetInstance().NoContentFlag}]");
            // Raised before anything is written so no text from the previous item remains;
            // onClearInformation is this class's handler for it.
            EventMediator.Trigger("ClearInfor", null);

            MCCommonDefine.ContentItemType type = footModel.ItemType;
            if (MCGlobal.GetInstance().NoContentFlag)
            {
                titleText.Text = TextResources.TextResources.Resources.TV_SID_NO_CONTENT_FOUND;
            }
            else
            {
                titleText.Text = footModel.Title;
            }

            if (type == MCCommonDefine.ContentItemType.eItemFolder)
            {
                informationText.Text = footModel.inforText1;
            }

            if ((type == MCCommonDefine.ContentItemType.eItemPhoto) || (type == MCCommonDefine.ContentItemType.eItem360Photo) || (type == MCCommonDefine.ContentItemType.eItem360Video) || (type == MCCommonDefine.ContentItemType.eItemUHDVideo) || (type == MCCommonDefine.ContentItemType.eItemVideo) ||
                (type == MCCommonDefine.ContentItemType.eItemMusic) || (type == MCCommonDefine.ContentItemType.eItemPvr) || (type == MCCommonDefine.ContentItemType.eItemApk) || (type == MCCommonDefine.ContentItemType.eItemWps))
            {
                // Incomplete PVR recordings with one of these three reasons show a fixed reason
                // message in place of the joined fields; other PVR recordings fall through to the
                // join below.
                if ((type == MCCommonDefine.ContentItemType.eItemPvr) && ((footModel.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.InsufficientMemory)) || (footModel.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.WeakNoSignal)) || (footModel.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.LackOfAvailableScrambleResource))))
                {
                    MCLogger.E("IncompleteReason = [{footModel.IncompleteReason.ToString()}]");

                    if (footModel.IncompleteReason == MCCommonDefine.IncompleteReasonEnum.InsufficientMemory)
                    {
                        informationText.Text = TextResources.TextResources.Resources.TV_SID_RECORDING_IMCOMPLETE_INSUFFICIENT_MEMORY;
                    }
                    else if (footModel.IncompleteReason == MCCommonDefine.IncompleteReasonEnum.WeakNoSignal)
                    {
                        informationText.Text = TextResources.TextResources.Resources.TV_SID_RECORDING_IMCOMPLETE_WEAK_NO_SIGNAL;
                    }
                    else if (footModel.IncompleteReason == MCCommonDefine.IncompleteReasonEnum.LackOfAvailableScrambleResource)
                    {
                        informationText.Text = TextResources.TextResources.Resources.TV_SID_RECORDING_IMCOMPLETE_SCRAMBLED_CHANNELS;
                    }
                }
                else
                {
                    // Joins the non-empty fields with "  | ". With inforText1 "a", inforText2 "b"
                    // and inforText3 "c" the result is "a  | b  | c". An empty inforText1 gives "b
                    // | c", and a WPS item skips inforText2, giving "a  | c". If all three are
                    // empty the line becomes "".
                    string tempString = "";
                    if (!string.IsNullOrEmpty(footModel.inforText1))
                    {
                        tempString = footModel.inforText1;
                    }

                    if (!string.IsNullOrEmpty(footModel.inforText2) && (type != MCCommonDefine.ContentItemType.eItemWps))
                    {
                        if (!string.IsNullOrEmpty(tempString))
                        {
                            tempString = tempString + "  | ";
                        }

                        tempString = tempString + footModel.inforText2;
                    }

                    if (!string.IsNullOrEmpty(footModel.inforText3))
                    {
                        if (!string.IsNullOrEmpty(tempString))
                        {
                            tempString = tempString + "  | ";
                        }

                        tempString = tempString + footModel.inforText3;
                    }

                    informationText.Text = tempString;
                }
            }
        }

        /// <summary>
        /// Moves focus to the button named in the payload, which must be a string; the names match
        /// the Name values set in createFilterBtn, createSortBtn and createOptionBtn. An empty name
        /// is only logged and matches no branch, and a null payload throws on the first Equals
        /// call.
        /// </summary>
        private void onSetFocus(object o)
        {
            string name = (string)o;
            MCLogger.E("OnsetFocus name: [{name}]");

            if (name.Equals(""))
            {
                MCLogger.E("There is no button");
            }

            if (name.Equals("FilterBy"))
            {
                FocusManager.Instance.SetCurrentFocusView(filterBtn);
            }
            else if (name.Equals("SortBy"))
            {
                FocusManager.Instance.SetCurrentFocusView(sortBtn);
            }
            else if (name.Equals("Options"))
            {
                FocusManager.Instance.SetCurrentFocusView(optionBtn);
            }
            else if (name.Equals("ContentGridList"))
            {
                MCLogger.E("mainView.GetContentView() is null");

                if (optionBtn != null && optionBtn.Visibility)
                {
                    MCLogger.I("when no content in different filter selection in root, Set focus on option button");

                    FocusManager.Instance.SetCurrentFocusView(optionBtn);
                }
            }
        }

        /// <summary>
        /// The payload must be a boxed int, and it indexes the array returned by getFilterByText.
        /// An index past its end throws IndexOutOfRangeException before FilterByLastIndex is
        /// stored. The label is rewritten first and the index is then kept for later rebuilds in
        /// UpdateButton and createFilterBtn.
        /// </summary>
        private void onFilterChange(object o)
        {
            int index = (int)o;
            MCLogger.E($"onFilterChange index: [{index}]");
            string[] temp = MCGlobal.GetInstance().getFilterByText();
            // The format "<filter by> : <label>" matches the one built in createFilterBtn and
            // UpdateButton.
            filterBtn.Text = TextResources.TextResources.Resources.COM_SID_FILTER_BY + " : " + temp[index];
            MCGlobal.GetInstance().FilterByLastIndex = index;
        }

        /// <summary>
        /// Same pattern as onFilterChange, for the sort label, getSortText and SortByLastIndex.
        /// </summary>
        private void onSortChange(object o)
        {
            int index = (int)o;
            MCLogger.E($"onSortChange index: [{index}]");
            string[] temp = MCGlobal.GetInstance().getSortText();
            sortBtn.Text = TextResources.TextResources.Resources.TV_SID_SORT_BY + " : " + temp[index];
            MCGlobal.GetInstance().SortByLastIndex = index;
        }

        /// <summary>
        /// These accessors return null until RenderView has created the widgets.
        /// </summary>
        public ButtonDropDown GetFilterButton()
        {
            return filterBtn;
        }

        public ButtonDropDown GetSortButton()
        {
            return sortBtn;
        }

        public ButtonDropDown GetOptionButton()
        {
            return optionBtn;
        }

        public TextBox GettitleText()
        {
            return titleText;
        }

        /// <summary>
        /// Builds the footer into parentLayout: first the row, because createInformation and
        /// createBt add into it, then the text area, then the buttons. Each call creates a new row
        /// and new widgets and overwrites the fields, and nothing added earlier is removed.
        /// </summary>
        public void RenderView(MCCommonDefine.DeviceType deviceType)
        {
            MCLogger.E($"RenderView");

            InfoAndButtonLayout = new Layout(LayoutTypes.LAYOUT_HORIZONTAL)
            {
                Name = "InfoAndButtonLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE,
                    HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE,
                    Rearrange = RearrangeRules.LEFT_RIGHT,
                    ExpandWidthToUIArea = true,
                    ItemGap = 5,
                },
            };
            parentLayout.Add(InfoAndButtonLayout);

            createInformation();
            createBt(deviceType);

            MCCommonFunction.UpdateLayout(parentLayout);
        }

        /// <summary>
        /// Shows both areas and the view itself, while HideView hides only the two areas and leaves
        /// the FluxView's own visibility unchanged.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ShowView!]");
            buttonbgLayout.Show();
            inforAreaView.Show();
            base.Show();
        }

        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            buttonbgLayout.Hide();
            inforAreaView.Hide();
        }

        /// <summary>
        /// Re-attaches the row to parentLayout and both areas to the row. RemoveView does the
        /// reverse, detaching the areas first and the row last.
        /// </summary>
        public void AddView(ViewInfo viewInfo = null)
        {
            MCLogger.E("AddView!");
            parentLayout.Add(InfoAndButtonLayout);
            InfoAndButtonLayout.Add(inforAreaView);
            InfoAndButtonLayout.Add(buttonbgLayout);
            MCCommonFunction.UpdateLayout(parentLayout);
        }

        public void RemoveView(ViewInfo viewInfo = null)
        {
            MCLogger.E("RemoveView!");
            InfoAndButtonLayout.Remove(inforAreaView);
            InfoAndButtonLayout.Remove(buttonbgLayout);
            parentLayout.Remove(InfoAndButtonLayout);
        }

        /// <summary>
        /// Tears down in dependency order. All nine subscriptions are removed so no handler runs on
        /// disposed widgets. The text components and their area are disposed next, then each button
        /// after its handlers are detached, and finally the slots, the button area and the row. The
        /// fields are not cleared, so nothing in this class may be used afterwards.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            EventMediator.Remove("SetFocus", onSetFocus);
            EventMediator.Remove("SortChange", onSortChange);
            EventMediator.Remove("FilterChange", onFilterChange);
            EventMediator.Remove("ClearInfor", onClearInformation);
            EventMediator.Remove("RootNoContent", onRootNoContent);
            EventMediator.Remove("FilterNoContent", onFilterNoContent);
            EventMediator.Remove("EnterUhd", onEnterUhd);
            EventMediator.Remove("ExitUhd", onExitUhd);
            EventMediator.Remove("RootExistContent", onRootWithContent);

            MCUtility.GetInstance().ComponentDispose(titleText);
            MCUtility.GetInstance().ComponentDispose(informationText);
            MCUtility.GetInstance().ComponentDispose(inforAreaView);


            if (filterBtn != null)
            {
                filterBtn.KeyEvent -= Btn_KeyEvent;
                // Execute is detached under the same touch-or-mouse condition that attached it in
                // createFilterBtn and its siblings.
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    filterBtn.Execute -= Btn_Execute;
                }
                filterBtn.FocusGained -= button_FocusGained;
                MCUtility.GetInstance().ComponentDispose(filterBtn);
            }
            if (sortBtn != null)
            {
                sortBtn.KeyEvent -= Btn_KeyEvent;
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    sortBtn.Execute -= Btn_Execute;
                }
                sortBtn.FocusGained -= button_FocusGained;
                MCUtility.GetInstance().ComponentDispose(sortBtn);
            }
            if (optionBtn != null)
            {
                optionBtn.KeyEvent -= Btn_KeyEvent;
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    optionBtn.Execute -= Btn_Execute;
                }
                optionBtn.FocusGained -= button_FocusGained;
                MCUtility.GetInstance().ComponentDispose(optionBtn);
            }
            MCUtility.GetInstance().ComponentDispose(buttonLayout1);
            MCUtility.GetInstance().ComponentDispose(buttonLayout2);
            MCUtility.GetInstance().ComponentDispose(buttonLayout3);
            MCUtility.GetInstance().ComponentDispose(buttonbgLayout);
            MCUtility.GetInstance().ComponentDispose(InfoAndButtonLayout);
        }

        /// <summary>
        /// Builds the left text area at base width and adds it to InfoAndButtonLayout, so that row
        /// must already exist; StreamLineLog.Start and End bracket the work with the same id.
        /// </summary>
        private void createInformation()
        {
            StreamLineLog.Start(18u, Streamline.AnnotateColor.Red, "FootView.createInformation");
            MCLogger.E($"createInformation!");

            // UnitSize and MinimumUnitSize start at the same base width under a FOOT_MAX_WIDTH
            // ceiling, and every later resize changes the first two together and keeps the
            // ceiling.
            inforAreaView = new Layout(LayoutTypes.LAYOUT_VERTICAL)
            {
                UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT),
                MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT),
                MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT),
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE,
                    Padding = { Top = 2},
                    ItemGap = 0
                },
            };
            InfoAndButtonLayout.Add(inforAreaView);

            
            MCLogger.E($"informationText start!");
            titleText = new TextBox("C_TextBoxSingleLine_01")
            {
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE },
                UnitSizeHeight = MCOSDDefines.FOOT_TITLE_TEXT_HEIGHT,
                PointSize = Constant.T28,
                ThemeColor =
                {
                    ["TextColor"] = { ColorPreset = "CP_Info1100" }
                },
                VerticalAlign = VerticalAlignment.Center,
                EnableMarkup = true,
            };
            inforAreaView.Add(titleText);

            // Starts as a single space, the same blank value onClearInformation gives the title,
            // and is drawn at 0.9 opacity.
            informationText = new TextBox("C_TextBoxSingleLine_01")
            {
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE },
                UnitSizeHeight = MCOSDDefines.FOOT_INFO_TEXT_HEIGHT,
                EnableMarkup = true,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T24,
                ThemeColor =
                {
                    ["TextColor"] = { ColorPreset = "CP_Info1100" }
                },
                Text = " ",
                Opacity = 0.9f,
            };
            inforAreaView.Add(informationText);

            MCLogger.E($"createInformation end!");
            StreamLineLog.End(18u);
        }

        /// <summary>
        /// USB sources get all three slots and the base width split. No relayout happens here, so
        /// callers do it: RenderView through parentLayout, and UpdateButton at its end.
        /// </summary>
        private void createUSBButton()
        {
            buttonLayout1?.Show();
            buttonLayout2?.Show();
            buttonLayout3?.Show();

            inforAreaView.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

            buttonbgLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
        }

        /// <summary>
        /// Filter and options without sort: FOOT_VARIABLE_MIN_WIDTH moves from the button area to
        /// the text area, the same split as the PTP IsGear360 case.
        /// </summary>
        private void createDLNAButton()
        {
            MCLogger.E($"createDLNAButton!");
            buttonLayout1?.Show();

            buttonLayout2?.Hide();
            buttonLayout3?.Show();

            inforAreaView.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

            buttonbgLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
        }

        /// <summary>
        /// Options only, with the larger FOOT_VARIABLE_MAX_WIDTH shift, the same layout as
        /// onRootNoContent.
        /// </summary>
        private void createSmartViewButton()
        {
            MCLogger.E("createSmartViewButton");
            buttonLayout1?.Hide();

            buttonLayout2?.Hide();
            buttonLayout3?.Show();

            inforAreaView.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

            buttonbgLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
        }

        /// <summary>
        /// Initial PTP layout with the same splits as UpdateButton's PTP branch, except that the
        /// options slot is always shown here and no stored index changes.
        /// </summary>
        private void createPTPButton()
        {
            MCLogger.E($"createPTPButton");

            if (MCDeviceProvider.GetInstance().IsGear360(MCLaunchParamters.GetInstance().PtpAddress, MCLaunchParamters.GetInstance().PtpBus))
            {
                buttonLayout1?.Show();
                buttonLayout2?.Hide();

                inforAreaView.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                inforAreaView.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                inforAreaView.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

                buttonbgLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                buttonbgLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                buttonbgLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            }
            else
            {
                buttonLayout1?.Hide();
                buttonLayout2?.Hide();

                inforAreaView.UnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                inforAreaView.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                inforAreaView.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);

                buttonbgLayout.UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                buttonbgLayout.MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                buttonbgLayout.MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            }

            buttonLayout3?.Show();
        }

        /// <summary>
        /// Builds the button area and its three slots, each hidden, puts a button into each slot,
        /// and lastly shows the slots the device type needs. The slots must exist before
        /// createFilterBtn, createSortBtn and createOptionBtn add into them, and a device type
        /// matching none of the checks leaves all three slots hidden.
        /// </summary>
        private void createBt(MCCommonDefine.DeviceType deviceType)
        {
            MCLogger.E("createBt deviceType = " + deviceType);
            buttonbgLayout = new Layout(LayoutTypes.LAYOUT_HORIZONTAL)
            {
                UnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT),
                MinimumUnitSize = new UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT),
                MaximumUnitSize = new UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT),
                LayoutParam =
                {
                    Padding = { Top = 4},
                    WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE,
                    ItemGap = 2,
                    Align = Aligns.TopRight
                }
            };
            InfoAndButtonLayout.Add(buttonbgLayout);

            buttonLayout1 = new Layout(LayoutTypes.LAYOUT_VERTICAL)
            {
                UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT,
                UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH,
                LayoutParam =
                {
                    Align = Aligns.Right,
                    ItemGap = 1
                }
            };
            // Slots start hidden; the device-specific call at the end of createBt decides which
            // ones to show.
            buttonLayout1?.Hide();
            buttonbgLayout.Add(buttonLayout1);

            buttonLayout2 = new Layout(LayoutTypes.LAYOUT_VERTICAL)
            {
                UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT,
                UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH,
                LayoutParam =
                {
                    Align = Aligns.Right,
                    ItemGap = 1
                }
            };
            buttonLayout2?.Hide();
            buttonbgLayout.Add(buttonLayout2);

            buttonLayout3 = new Layout(LayoutTypes.LAYOUT_VERTICAL)
            {
                UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT,
                UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH,
                LayoutParam =
                {
                    Align = Aligns.Right,
                    ItemGap = 1
                }
            };
            buttonLayout3?.Hide();
            buttonbgLayout.Add(buttonLayout3);

            // All three buttons are created for every device type, even when their slot stays
            // hidden, so after RenderView the getters and handlers find non-null buttons.
            createFilterBtn();
            createSortBtn();
            createOptionBtn();

            if (MCCommonFunction.IsUSBDevice(deviceType))
            {
                createUSBButton();
            }
            else if (MCCommonFunction.IsDLNADevice(deviceType))
            {
                createDLNAButton();
            }
            else if (MCCommonFunction.IsSmartViewDevice(deviceType))
            {
                createSmartViewButton();
            }
            else if (MCCommonFunction.IsPTPDevice(deviceType))
            {
                createPTPButton();
            }

            MCLogger.E("createBt end");
        }

        /// <summary>
        /// The label is built as "&lt;filter by&gt; : &lt;label&gt;" from getFilterByText and
        /// FilterByLastIndex, so that index must lie inside the returned array at this point. The
        /// icon element is hidden. Key events are always wired, Execute only when touch or mouse
        /// pointing is supported, and gaining focus raises the button and speaks its text.
        /// </summary>
        private void createFilterBtn()
        {
            MCLogger.E("createFilterBtn");

            filterBtn = new ButtonDropDown("C_ButtonDropdown_01", null)
            {
                Name = "FilterBy",
                Text = TextResources.TextResources.Resources.COM_SID_FILTER_BY + " : " + MCGlobal.GetInstance().getFilterByText()[MCGlobal.GetInstance().FilterByLastIndex],
                Focusable = true,
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE },
                UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT,
            };
            filterBtn.GetElement("Icon").Hide();
            filterBtn.KeyEvent += Btn_KeyEvent;

            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                filterBtn.Execute += Btn_Execute;
            }
            filterBtn.FocusGained += button_FocusGained;

            filterBtn.IndicatorDirection = ButtonDropDown.IndicatorDirectionType.BELOW;
            filterBtn.ListOptionType = ButtonDropDown.ListOptionTypes.ADD_SCROLL_BUTTON;
            filterBtn.ListOptionItemHeight = MCOSDDefines.BROWSER_OPT_ITEM_HEIGHT;
            filterBtn.ListOptionMaxWrapItemNum = 1;
            buttonLayout1.Add(filterBtn);
        }

        /// <summary>
        /// Same setup as createFilterBtn for the sort label, keyed on SortByLastIndex and placed in
        /// buttonLayout2.
        /// </summary>
        private void createSortBtn()
        {
            MCLogger.E("createSortBtn");

            sortBtn = new ButtonDropDown("C_ButtonDropdown_01", null)
            {
                Name = "SortBy",
                Text = TextResources.TextResources.Resources.TV_SID_SORT_BY + " : " + MCGlobal.GetInstance().getSortText()[MCGlobal.GetInstance().SortByLastIndex],
                Focusable = true,
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE },
                UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT,
            };
            sortBtn.GetElement("Icon").Hide();
            sortBtn.KeyEvent += Btn_KeyEvent;
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                sortBtn.Execute += Btn_Execute;
            }
            sortBtn.FocusGained += button_FocusGained;

            sortBtn.IndicatorDirection = ButtonDropDown.IndicatorDirectionType.BELOW;
            sortBtn.ListOptionType = ButtonDropDown.ListOptionTypes.ADD_SCROLL_BUTTON;
            sortBtn.ListOptionItemHeight = MCOSDDefines.BROWSER_OPT_ITEM_HEIGHT;
            sortBtn.ListOptionMaxWrapItemNum = 1;
            buttonLayout2.Add(sortBtn);
        }

        /// <summary>
        /// Same setup with a fixed options label and ADD_CLIP_SCROLL_BUTTON as the list type in
        /// place of ADD_SCROLL_BUTTON, placed in buttonLayout3.
        /// </summary>
        private void createOptionBtn()
        {
            MCLogger.E("createOptionButton");

            optionBtn = new ButtonDropDown("C_ButtonDropdown_01", null)
            {
                Name = "Options",
                Text = TextResources.TextResources.Resources.COM_SID_OPTIONS,
                Focusable = true,
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE },
                UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT,
            };
            optionBtn.GetElement("Icon").Hide();
            optionBtn.KeyEvent += Btn_KeyEvent;
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                optionBtn.Execute += Btn_Execute;
            }
            optionBtn.FocusGained += button_FocusGained;

            optionBtn.IndicatorDirection = ButtonDropDown.IndicatorDirectionType.BELOW;
            optionBtn.ListOptionType = ButtonDropDown.ListOptionTypes.ADD_CLIP_SCROLL_BUTTON;
            optionBtn.ListOptionItemHeight = MCOSDDefines.BROWSER_OPT_ITEM_HEIGHT;
            optionBtn.ListOptionMaxWrapItemNum = 1;
            buttonLayout3.Add(optionBtn);
        }

        /// <summary>
        /// Shared key handler for all three buttons, keyed on button Name. Returning true marks
        /// Back and Return key-down presses as consumed; every other key, and every source that is
        /// not a ButtonBase, returns false. Back raises FootviewReturn with the button name. Return
        /// opens the matching modal view and then logs a KPI event with the path stack depth and
        /// the launch device type string. Unlike Btn_Execute, this handler makes no KeyBlock check.
        /// </summary>
        private bool Btn_KeyEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E("button is clicked");
            ButtonBase button = source as ButtonBase;
            if (null == button)
            {
                MCLogger.E("null button, return");
                return false;
            }

            // Only key-down is acted on, so the matching key-up returns false.
            if (e.Key.State == Key.StateType.Down && "XF86Back" == e.Key.KeyPressedName)
            {
                EventMediator.Trigger("FootviewReturn", button.Name);
                return true;
            }
            else if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("Return"))
            {

                // kpiElement stays empty when the name matches none of the three buttons, and the
                // KPI event is still logged.
                string kpiElement = "";
                MCLogger.E("button.Name =" + button.Name);
                if (button.Name.Equals("FilterBy"))
                {
                    kpiElement = "OPEN_FILTER_OPTION";
                    enterFilterByView();
                }
                else if (button.Name.Equals("SortBy"))
                {
                    kpiElement = "OPEN_SORT_OPTION";
                    enterSortByView();
                }
                else if (button.Name.Equals("Options"))
                {
                    kpiElement = "OPEN_OPTION";
                    enterOptionView();
                }

                JsonObject kpiJsonObject = new JsonObject();
                kpiJsonObject["depth"] = MCGlobal.GetInstance().GetPathStackDepth().ToString();
                kpiJsonObject["dv"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
                MCKpiLogger.AddEventLog(kpiElement, kpiJsonObject);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Click or tap path, wired only when touch or mouse pointing is supported. Presses are
        /// ignored while MCGlobal.KeyBlock is set; otherwise it opens the same views as the Return
        /// key, without a KPI log.
        /// </summary>
        private void Btn_Execute(object sender, Tizen.TV.FLUX.Component.Component.ExecuteEventArgs e)
        {
            MCLogger.E("mouse mode, button is clicked excuted");
            ButtonBase button = sender as ButtonBase;
            if (null == button)
            {
                MCLogger.E("null button, return");
                return;
            }

            MCLogger.E("button.Name =" + button.Name);

            if (MCGlobal.GetInstance().KeyBlock)
            {
                MCLogger.E("keyBlock status, being requesting data, return");
                return;
            }

            if (button.Name.Equals("FilterBy"))
            {
                enterFilterByView();
            }
            else if (button.Name.Equals("SortBy"))
            {
                enterSortByView();
            }
            else if (button.Name.Equals("Options"))
            {
                enterOptionView();
            }
        }

        /// <summary>
        /// Navigates to MCFilterByView as a modal with IsDestroyView set, recording the button id
        /// and the widget focused at press time in currentViewInfo; the parameter object is empty.
        /// </summary>
        private void enterFilterByView()
        {
            MCLogger.E($"enterFilterByView!");
            var viewInfo = new ViewInfo();
            viewInfo.currentViewInfo.focusWidgetID = "FilterBy";
            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
            viewInfo.navigateViewInfo.ViewType = ViewType.ViewModal;
            viewInfo.navigateViewInfo.IsDestroyView = true;

            JsonObject parameter = new JsonObject();
            viewInfo.navigateViewInfo.Parameter = parameter;

            MCRouter.GetInstance().Navigate("MCFilterByView", viewInfo);
        }

        /// <summary>
        /// Same as enterFilterByView, for MCSortView and the SortBy id.
        /// </summary>
        private void enterSortByView()
        {
            MCLogger.E($"enterSortByView!");
            var viewInfo = new ViewInfo();
            viewInfo.currentViewInfo.focusWidgetID = "SortBy";
            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
            viewInfo.navigateViewInfo.ViewType = ViewType.ViewModal;
            viewInfo.navigateViewInfo.IsDestroyView = true;

            JsonObject parameter = new JsonObject();
            viewInfo.navigateViewInfo.Parameter = parameter;

            MCRouter.GetInstance().Navigate("MCSortView", viewInfo);
        }

        /// <summary>
        /// Same navigation for MCOptionView, with contentViewType added to the parameters.
        /// </summary>
        private void enterOptionView()
        {
            var viewInfo = new ViewInfo();
            viewInfo.currentViewInfo.focusWidgetID = "Options";
            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
            viewInfo.navigateViewInfo.ViewType = ViewType.ViewModal;
            viewInfo.navigateViewInfo.IsDestroyView = true;

            JsonObject parameter = new JsonObject();
            int conType = (int)footViewmodel.ContentType;
            MCLogger.E($"conType: [{conType}]");
            MCLogger.E($"FilterByLastIndex: [{MCGlobal.GetInstance().FilterByLastIndex}]");
            // The value sent always equals FilterByLastIndex. If the view model's ContentType is 1
            // and FilterByLastIndex is 3, then 3 is sent; if both are 2, then 2 is sent.
            if (conType != MCGlobal.GetInstance().FilterByLastIndex)
            {
                conType = MCGlobal.GetInstance().FilterByLastIndex;
            }

            MCLogger.E($"... conType: [{conType}]");
            parameter["contentViewType"] = conType;
            viewInfo.navigateViewInfo.Parameter = parameter;

            MCRouter.GetInstance().Navigate("MCOptionView", viewInfo);
        }

        /// <summary>
        /// Raises the focused button above its siblings and speaks its label through MCTts. A
        /// sender that is not a ButtonDropDown, or one with a null or empty name, is ignored.
        /// </summary>
        private void button_FocusGained(object sender, EventArgs e)
        {
            ButtonDropDown button = sender as ButtonDropDown;
            if (null == button || button.Name == null || string.IsNullOrEmpty(button.Name))
            {
                MCLogger.E($"button_FocusGained button is null, return");
                return;
            }

            MCLogger.E($"button_FocusGained button Text= [{button.Text}], button Name = [{button.Name}]");
            if (button.Name.Equals("FilterBy"))
            {
                filterBtn.RaiseToTop();
            }
            else if (button.Name.Equals("SortBy"))
            {
                sortBtn.RaiseToTop();
            }
            else if (button.Name.Equals("Options"))
            {
                optionBtn.RaiseToTop();
            }
            // The spoken label includes the current filter or sort value, because it is the full
            // button text.
            voiceText = button.Text;
            MCTts.Play(voiceText, false);
        }
    }
}
