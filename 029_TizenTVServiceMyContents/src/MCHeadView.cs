/*
 * Builds and maintains the header bar of the content screen. The bar has a title showing the
 * device name and a component area that holds a partial-loading spinner slot and a used/available
 * storage progress bar. Device memory updates arrive through a listener registered in RenderView
 * and removed in DestroyView. They are dropped unless they match the current mount path and a USB
 * device. calcDeviceMemory turns the sizes into percentages and texts kept in fields, which feed
 * the progress bar; the bar is created on the first calculation and shown by showDeviceMemory. The
 * setCompSize flag records whether the component area has been sized and shown, so each path that
 * adds into the area calls ShowComponentArea first.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public class MCHeadView : FluxView
    {
        /// <summary>
        /// Public so other views can reach the header; it is null until RenderView runs
        /// createHeaderView, which is why SetHeaderTitle and UpdateHeaderText check it.
        /// </summary>
        public Header headerView;
        /// <summary>
        /// Set only by ShowComponentArea from the header's ComponentArea and stays null when that
        /// area is not a Layout; the device memory and loading slot paths then return early or skip
        /// adding.
        /// </summary>
        private Layout componentArea;
        /// <summary>
        /// Square slot for the loading spinner, created once and added to the component area ahead
        /// of the progress bar.
        /// </summary>
        private Layout loadingPos;
        private Loading contentLoading;
        private ProgressBarStack progressBar;
        private Layout parent = null;
        /// <summary>
        /// Used percentage from 0 to 100, written with usedText and freeText by calcDeviceMemory
        /// and read when the progress bar is built or refreshed.
        /// </summary>
        private int prgBarCurrentValue;
        private string usedText;
        private string freeText;
        
        //memory info voice text
        public string memVoiceText = "";

        // has set header component area size or not
        private bool setCompSize = false;

        /// <summary>
        /// parent may be omitted, but createHeaderView writes its padding and adds the header to
        /// it, so a non-null parent is needed before RenderView.
        /// </summary>
        public MCHeadView(Layout parent = null)
        {
            this.parent = parent;
            // The same two handlers are removed in DestroyView, so these subscriptions must stay
            // in step with the Remove calls there.
            EventMediator.On("HidePartialLoading", hidePartialLoading);
            EventMediator.On("ShowPartialLoading", showPartialLoading);        
        }

        public void RenderView()
        {
            MCLogger.E("HeadView RenderView");
            // The header is built first because memory updates place the progress bar inside
            // headerView.ComponentArea.
            createHeaderView();

            // The same callback is passed in the first and third positions, and DestroyView
            // unregisters with the identical triple.
            MCDeviceProvider.GetInstance().RegisterListener(
                onUpdateDeviceMemory, null, onUpdateDeviceMemory);
        }

        /**
        * Title will be device name.
        */
        public void SetHeaderTitle(string title)
        {
            MCLogger.E("Header view SetTitle [" + title + "]");

            if (null == headerView)
            {
                MCLogger.E(" null headview, return");
                return;
            }

            // The displayed text is taken from the launch parameters' device name; the title
            // argument only appears in the log line.
            headerView.Text = MCLaunchParamters.GetInstance().DeviceName;

            Show();
        }

        private void createHeaderView()
        {
            headerView = new Header("C_Header_02");
            headerView.Name = "headerView";

            parent.LayoutParam.Padding.Left = MCOSDDefines.COMPONENT_PADDING;
            parent.LayoutParam.Padding.Right = MCOSDDefines.COMPONENT_PADDING;

            // to not hide OSD complete when ERROR view displayed
            headerView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // The component area starts hidden with setCompSize false, so the first path that
            // needs it sizes and shows it through ShowComponentArea.
            MCLogger.E("hide component area in the begging");
            // do not show device memory when initialized
            HideComponentArea();

            headerView.UnitSizeHeight = MCOSDDefines.HEADER_HEIGHT;
            parent.Add(headerView);
        }


        private void HideComponentArea()
        {
            MCLogger.E("hide component area");
            // FLUX headerView.ComponentArea cant't be hided after set, so that, make a hide action
            headerView?.ComponentArea?.Hide();
            // mark need to set 
            setCompSize = false;
        }

        private void ShowComponentArea()
        {
            MCLogger.E($"setCompSize = [{setCompSize}]");
            // Sizing runs once; later calls return until HideComponentArea clears the flag.
            if (setCompSize)
            {
                return;
            }

            // The cast yields null when the area is not a Layout; nothing is then sized and
            // setCompSize stays false, so each caller tries again on its next call.
            componentArea = headerView.ComponentArea as Layout;
            if (componentArea != null)
            {
                componentArea.Name = "componentArea";
                // align with header , just need api when set header component area visible
                componentArea.LayoutParam.Align = Aligns.Baseline;
                // device memory info : loading + gap + progress
                componentArea.UnitSizeWidth = MCOSDDefines.HEADER_COMPONENT_AREA_H + 5 +
                                        MCOSDDefines.HEADER_PROGRESSBAR_AREA_W;
                // Matches the 5-unit gap counted in the width above: with area height H and bar
                // width W the area is H + 5 + W wide, holding an H-square loading slot, the gap,
                // then the bar.
                componentArea.LayoutParam.ItemGap = 5;
                
                headerView.ComponentArea.Show();
                componentArea.UpdateLayout();
                setCompSize = true;
            }
        }

        /// <summary>
        /// Returns without change unless the area was already sized; otherwise hides the progress
        /// bar, then the whole area, and relayouts the header.
        /// </summary>
        private void hideDeviceMemory()
        {
            MCLogger.E($"hideDeviceMemory setCompSize = [{setCompSize}]");
            // no component area (header_mode_3sections) or has set component area (header_section3)
            if (componentArea == null || !setCompSize)
            {
                MCLogger.E("null component or not set header component");
                return;
            }
            // need to change width resize policy in order to decrease width size of component area when hide device memory.
            // for devicememory is componentArea's sub item so need to set componentArea WidthResizePolicy
            componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Expansion;

            if (progressBar != null)
            {
                progressBar.Hide();
            }

            // The policy goes back to Fixed after the bar is hidden, the same Expansion-then-Fixed
            // pair that showDeviceMemory uses around Show.
            componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            MCLogger.E("hide component area ");
            componentArea.Hide();

            headerView.UpdateLayout();
            MCLogger.E("hideDeviceMemory hide progressBar");
        }

        /// <summary>
        /// componentArea is normally set by now, because calcDeviceMemory runs just before on both
        /// update paths and builds the bar through renderDeviceMemory, which sizes the area.
        /// </summary>
        private void showDeviceMemory()
        {
            MCLogger.E("");
            // has no component area or not set componentArea in header(header_mode_section3)

            if (componentArea == null)
            {
                MCLogger.E("null component area, return");
                return;
            }

            if (!setCompSize)
            {
                // need to set componentArea size after show devicememory
                MCLogger.E(" to set component area");
                ShowComponentArea();
            }

            componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Expansion;

            if (progressBar != null)
            {
                // The bar was added hidden by renderDeviceMemory, so this is where it first
                // becomes visible.
                progressBar.Show();
            }

            componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;

            MCCommonFunction.UpdateLayout(headerView);
            MCLogger.E("show progressBar end");
        }

        private void renderDeviceMemory()
        {
            // The loading slot is created before the bar so it is added to the component area
            // first and sits ahead of it.
            if (loadingPos == null)
            {
                createContentLoadingPos();
            }

            MCLogger.E("renderDeviceMemory");
            progressBar = new ProgressBarStack("C_ProgressBarStack_01");
            progressBar.UnitSize = new UnitSize(
                MCOSDDefines.HEADER_PROGRESSBAR_AREA_W,
                MCOSDDefines.HEADER_COMPONENT_AREA_H);
            progressBar.UnitSizeHeight = MCOSDDefines.HEADER_COMPONENT_AREA_H;
            progressBar.CellVerticalAlignment = Tizen.NUI.VerticalAlignmentType.Center;
            progressBar.CellHorizontalAlignment = Tizen.NUI.HorizontalAlignmentType.Left;

            progressBar.MinValue = 0;
            // The range is 0 to PERCENT and the current value is the whole used percentage from
            // calcDeviceMemory.
            progressBar.MaxValue = MCOSDDefines.PERCENT;
            progressBar.CurrentValue = prgBarCurrentValue;
            progressBar.CurrentValue1Text = TextResources.TextResources.Resources.COM_SID_USED;
            progressBar.TotalValue1Text = TextResources.TextResources.Resources.COM_TV_SID_AVAILABLE_UPPER;
            progressBar.CurrentValue2Text = usedText;
            progressBar.TotalValue2Text = freeText;
            if (!setCompSize)
            {
                // need to set componentArea size after show devicememory
                MCLogger.E(" before add prgbar, to set component area");
                ShowComponentArea();
            }

            // Added hidden; showDeviceMemory, which follows calcDeviceMemory on both update paths,
            // makes it visible.
            headerView?.ComponentArea?.Add(progressBar);
            progressBar.Hide();
        }

        private void onUpdateDeviceMemory(object o)
        {
            MCLogger.E("");

            // A direct cast: a null argument gets through and is handled below, while an object of
            // another type would throw here.
            MCDeviceModel dvcInfo = (MCDeviceModel)o;
            if (dvcInfo != null)
            {
                string mountPath = dvcInfo.MountPath;
                MCLogger.E(
                    $" mountPath = [{mountPath}] & availableSize = [{dvcInfo.AvailableSize}] & totalSize = [{dvcInfo.TotalSize}]");
            }
            else
            {
                MCLogger.E(" dvcInfo is null");
                return;
            }

            // if the item device not current device, not update.
            if (dvcInfo.MountPath != MCLaunchParamters.GetInstance().MountPath)
            {
                MCLogger.E(" mountPath is not current device");
                return;
            }

            // Only USB devices show memory; for other device types this update is dropped without
            // hiding anything.
            if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("to update device memory and show it");

                // To avode to LOCK FLUX after entry content view
                if(MCGlobal.GetInstance().IsFirstLaunch)           // Launch OSD
                {
                    MCLogger.E(" show later for performance!");
                    // During the first launch only the IsFirstShowMemory flag is raised; no
                    // calculation or layout is done here.
                    MCGlobal.GetInstance().IsFirstShowMemory = true;
                }
                else                                               // OSD
                {
                    // The task itself only logs; the continuation runs on the UI task scheduler,
                    // so calcDeviceMemory and showDeviceMemory touch the FLUX components on the UI
                    // thread.
                    Task.Factory.StartNew(() =>
                    {
                        MCLogger.E("update device memory.");
                    }).ContinueWith((task) =>
                    {
                        calcDeviceMemory(dvcInfo.AvailableSize, dvcInfo.TotalSize);
                        showDeviceMemory();
                    }, UITaskSchedulerService.Instance.GetUITaskScheduler());
                }
            }
        }

        private void calcDeviceMemory(long availableSize, long totalSize)
        {
            // Both percentages are truncated, not rounded: for availableSize 1 and totalSize 3,
            // free goes 3333.33 to 3333, then 33.33 to 33, while used goes 6666.67 to 6666, then
            // 66.66 to 66, so the two can sum to 99.
            double percentValue = (availableSize / (totalSize * 1.0)) * 10000d;
            MCLogger.E($"percentValue = [{percentValue}]");
            percentValue = Math.Floor(percentValue);
            MCLogger.E($"after remove decimals percentValue = [{percentValue}]");
            percentValue /= 100d;
            percentValue = Math.Floor(percentValue);
            MCLogger.E($"after remove decimals percentValue = [{percentValue}]");
            uint freeSpacePecent = (uint)percentValue;
            MCLogger.E($"freeSpacePecent = [{freeSpacePecent}]");
            // for USB client
            long usedSize = totalSize - availableSize;
            MCLogger.E($"usedSize = [{usedSize}]");
            double usedPercent = usedSize / (totalSize * 1.0);
            MCLogger.E($"usedPercent = [{usedPercent}]");
            usedPercent *= 10000d;
            MCLogger.E($"usedPercent = [{usedPercent}]");
            usedPercent = Math.Floor(usedPercent);
            MCLogger.E($"after remove decimals usedPercent = [{usedPercent}]");
            usedPercent /= 100d;
            usedPercent = Math.Floor(usedPercent);
            MCLogger.E($"after remove decimals usedPercent = [{usedPercent}]");
            prgBarCurrentValue = (int)usedPercent;
            MCLogger.E($"prgBarCurrentValue = [{prgBarCurrentValue}]");

            // Sizes are multiplied by 1024 before formatting, both here and for the spoken sizes
            // below, so ConvertSizeToText and FormatSizeForTTS receive the scaled value.
            usedText = MCUtility.GetInstance().ConvertSizeToText(usedSize * 1024L);
            MCLogger.E("[onUpdateDeviceMemory] usedText = " + usedText);

            freeText = MCUtility.GetInstance().ConvertSizeToText(availableSize * 1024L) +
                       "(" + freeSpacePecent.ToString() + "%)";
            MCLogger.E("[onUpdateDeviceMemory] freeText = " + freeText);

            // The first calculation builds the bar from the fields just set; later calculations
            // update the existing bar in place.
            if(progressBar != null)
            {
                progressBar.CurrentValue = prgBarCurrentValue;
                progressBar.TotalValue2Text = freeText;
                progressBar.CurrentValue2Text = usedText;
            }
            else
            {
                // to fix that OSD opened first time, progress bar not visible
                renderDeviceMemory();
            }

            // Only the mix-percent resource is null-checked; if it is null, that part adds nothing
            // to the string.
            memVoiceText = TextResources.TextResources.Resources.COM_SID_USED + " " +
                           MCUtility.GetInstance().FormatSizeForTTS((usedSize * 1024L).ToString()) + ", " +
                           TextResources.TextResources.Resources.COM_TV_SID_AVAILABLE_UPPER +
                           " " +
                           MCUtility.GetInstance().FormatSizeForTTS(
                               (availableSize * 1024L).ToString()) +
                           ", " + TextResources.TextResources.Resources.COM_TV_SID_MIX_PERCENT
                                ?.Replace("{0}", freeSpacePecent.ToString());
            MCLogger.E("... memVoiceText = [" + memVoiceText + "]");
        }

        public void ShowView(ViewInfo viewInfo = null)
        {
            headerView.Show();
            Show();
        }

        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            headerView.Hide();
        }

        /// <summary>
        /// Unsubscribes the mediator events and the device listener with the same delegates used to
        /// add them, then disposes the spinner, its slot and the bar before the view itself.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            EventMediator.Remove("HidePartialLoading", hidePartialLoading);
            EventMediator.Remove("ShowPartialLoading", showPartialLoading);
            MCDeviceProvider.GetInstance().UnregisterListener(
                onUpdateDeviceMemory, null, onUpdateDeviceMemory);

            MCUtility.GetInstance().ComponentDispose(contentLoading);
            MCUtility.GetInstance().ComponentDispose(loadingPos);
            MCUtility.GetInstance().ComponentDispose(progressBar);
            base.Dispose();
        }

        public void UpdateHeaderText()
        {
            MCLogger.E("update header text");
            if (headerView != null)
            {
                // Same source as SetHeaderTitle, without needing an argument.
                headerView.Text = MCLaunchParamters.GetInstance().DeviceName;
                MCLogger.E("update header text = [" + headerView.Text + "]");
                Show();
            }
        }

        /**
        * Updates maximum and current capacity of the device
        */
        public void UpdateDeviceMemoryInfor()
        {
            MCLogger.E("");

            // Non-USB devices hide the memory area; for USB the model is read and computed on the
            // calling thread, unlike the listener path that computes on the UI scheduler.
            if (!MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E(" not USB device, to hide device mem");
                hideDeviceMemory();
            }
            else
            {
                MCLogger.E("usb device, Update ");

                // To avode to LOCK FLUX after entry content view
                if(MCGlobal.GetInstance().IsFirstLaunch)
                {
                    MCLogger.E(" not update now for performance!");
                    return ;
                }

                // Looks the model up by the current mount path, the same key the listener compares
                // against.
                string devicePath = MCLaunchParamters.GetInstance().MountPath;
                MCLogger.E("Update devicePath : " + devicePath);

                MCDeviceModel dvcInfo = MCDeviceProvider.GetInstance().GetDeviceModel(devicePath);
                if (dvcInfo != null)
                {
                    MCLogger.E($" availableSize = [{dvcInfo.AvailableSize}] & totalSize = [{dvcInfo.TotalSize}]");
                    calcDeviceMemory(dvcInfo.AvailableSize, dvcInfo.TotalSize);
                    showDeviceMemory();
                }
                else
                {
                    MCLogger.E(" dvcInfo is null");
                }
            }
        }

        private void createContentLoadingPos()
        {
            MCLogger.E("create content loading posotion");
            loadingPos = new Layout(LayoutTypes.HBOX);
            loadingPos.Name = "loadingPos";
            // An H-by-H square, matching the first term of the component area width.
            loadingPos.UnitSize = new UnitSize(MCOSDDefines.HEADER_COMPONENT_AREA_H, MCOSDDefines.HEADER_COMPONENT_AREA_H);
            if (!setCompSize)
            {
                // need to set componentArea size after show loading position
                MCLogger.E("before add loadingPos,to set component area");
                ShowComponentArea();
            }

            // If the area could not be taken as a Layout, the slot is created but never attached.
            if (componentArea != null)
            {
                MCLogger.E("add loading pos");
                componentArea.Add(loadingPos);
            }
        }

        private void createPartialLoading()
        {
            MCLogger.E("createPartialLoading");
            contentLoading = new Loading("C_Loading_01");
            contentLoading.UnitSize = new UnitSize(MCOSDDefines.HEADER_COMPONENT_AREA_H, MCOSDDefines.HEADER_COMPONENT_AREA_H);
            // Requires loadingPos, which showPartialLoading creates first.
            loadingPos.Add(contentLoading);
        }

        private void showPartialLoading(object o)
        {
            MCLogger.E("ShowPartialLoading");
            if (loadingPos == null)
            {
                createContentLoadingPos();
            }

            // The spinner is recreated here after hidePartialLoading has disposed and cleared it.
            if (contentLoading == null) 
            {
                createPartialLoading();
            }
            
            contentLoading.Show();
            MCLogger.E("update head component");
            MCCommonFunction.UpdateLayout(headerView);
        }

        private void hidePartialLoading(object o)
        {
            MCLogger.E("HidePartialLoading");
            if (contentLoading != null)
            {
                // The spinner is disposed, not hidden, and the field is cleared, so a later
                // showPartialLoading creates a new one.
                MCUtility.GetInstance().ComponentDispose(contentLoading);
                contentLoading = null;
            }
        }
    } ;
}
