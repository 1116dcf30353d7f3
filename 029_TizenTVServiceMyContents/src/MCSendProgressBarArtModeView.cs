/*
 * Shows a popup that tracks sending the selected items to art mode and lets the user cancel it or,
 * once it is done, open the photos. The constructor subscribes to mediator events. RenderView
 * takes the content view model from the navigation parameter, and the content and button hooks
 * build one or two 0–100 progress bars and a Cancel button. Each "SendEvent" JsonObject payload
 * updates the bars and, on finish or failure, changes the message, the buttons and the spoken
 * text. A 5-second timer rebuilds and replays the spoken text from the last event type. Cancel,
 * back, device, power and terminate events stop the send and navigate back, and DestroyView undoes
 * the subscriptions.
 */
using System;
using System.Text.Json.Nodes;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using TextResources;
using Tizen.NUI.Binding;


namespace Tizen.TV.Service.MyContents
{
    internal class MCSendProgressBarArtModeView : MCBasePopupView
    {
        /// <summary>
        /// Horizontal container inside the popup's custom area that holds the progress bars;
        /// created in RenderContentView and filled by createPrgBar.
        /// </summary>
        private Layout customizeBg;
        private BasePopupPara popupParam = null;
        private MCContentViewModel cntViewModel;
        private string titleText;
        /// <summary>
        /// Second bar's "done of total" label, rebuilt on every two-bar event; it stays empty until
        /// the first event, so spoken text built before then has an empty part.
        /// </summary>
        private string totalTxt2 = "";
        private string guidanceTxt1;
        private string guidanceTxt2;
        private string guidanceTxt3;
        private ProgressBarStack fstPrgBar;
        private ProgressBarStack scdPrgBar;
        /// <summary>
        /// Byte sizes of the current file and how much of it is sent, from the latest
        /// update-process event.
        /// </summary>
        private long totalFileSize;
        private long doneFileSize;
        /// <summary>
        /// File counts from the latest two-bar event; the single-bar path never sets them.
        /// </summary>
        private int totalCount = 0;
        private int doneCount = 0;
        /// <summary>
        /// Number of selected items, read once in RenderView; more than one switches the view to
        /// the two-bar layout and to onUpdateTwoPrgBarInfo.
        /// </summary>
        private int itemCount;
        /// <summary>
        /// Event code of the last payload; fiveScdsTimerTick chooses its spoken text from it.
        /// </summary>
        private int eventType;
        /// <summary>
        /// Set to true only in the single-bar finished branch; stopSendAndReturn and onHidePopup
        /// skip stopping the send once it is true.
        /// </summary>
        private bool sentFinished = false;
        /// <summary>
        /// Makes RenderContentView speak the opening guidance only on its first run.
        /// </summary>
        private bool firstEnter = true;
        private Timer fiveScdsTimer;
        private string voiceText;
        /// <summary>
        /// Each handler registered here must be removed again in UnregisterListenerEvent, which
        /// DestroyView calls.
        /// </summary>
        public MCSendProgressBarArtModeView()
        {
            MCLogger.E("[SendProgressBarView!] construct");
            EventMediator.On("HidePopup", onHidePopup);
            EventMediator.On("OnPowerChange", onPowerOff);
            EventMediator.On("OnDeviceChange", onDeviceChange);
            EventMediator.On("OnProcessTerminated", onProcessTerminate);
            EventMediator.On("SendEvent", onUpdatePrgBarProcess);
            guidanceTxt1 = Resources.COM_TV_SENDING_DOT;
            guidanceTxt2 = Resources.TV_SID_TOGETER_NOT_REMOVE_STORAGE_WHILE_USE;
            // Fills the {0} placeholder with the art-mode path joined by ">"; if the resource
            // string is null, guidanceTxt3 stays null.
            guidanceTxt3 = Resources.TV_SID_MYCONTENT_MIX_CBSEP_SUCCESS_SENT_BROWSE_PHOTOS_PTH?.Replace("{0}", Resources.COM_MAPP_SID_FRAMETV_ART_MODE + ">" + Resources.TV_SID_AMBIENT_MY_ALBUM + ">" + Resources.COM_MAPP_SID_MY_PHOTOS);
            MCLogger.E("guidanceTxt3 = [" + guidanceTxt3 + "]");
            // Kept false while sending so that onHidePopup does not stop the transfer; the finish
            // and fail branches and DestroyView set it back to true.
            MCGlobal.GetInstance().HidePopupFlag = false;
        }

        /// <summary>
        /// Removes the same handler delegates that the constructor registered; the names and
        /// handlers must match pair by pair.
        /// </summary>
        public void UnregisterListenerEvent()
        {
            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("OnPowerChange", onPowerOff);
            EventMediator.Remove("OnDeviceChange", onDeviceChange);
            EventMediator.Remove("OnProcessTerminated", onProcessTerminate);
            EventMediator.Remove("SendEvent", onUpdatePrgBarProcess);
        }
        /// <summary>
        /// Returns early, before anything is drawn, when viewInfo, its BasePopupPara parameter or
        /// the MCContentViewModel inside it is missing. A parameter of the wrong type becomes null
        /// through "as" and takes the same early return.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            if (null == viewInfo)
            {
                MCLogger.E("view infor is null, return");
                return;
            }
            if (null != viewInfo.navigateViewInfo.Parameter)
            {
                popupParam = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
            }
            if (null == popupParam)
            {
                MCLogger.E("null popup param, return");
                return;
            }
            if (popupParam.Param != null)
            {
                cntViewModel = popupParam.Param as MCContentViewModel;
            }
            if (null == cntViewModel)
            {
                MCLogger.E("cntViewModel is null, return");
                return;
            }
            // Set before base.RenderView so the count is already known when RenderContentView and
            // createPrgBar choose one or two bars.
            itemCount = cntViewModel.GetSelectCount();
            MCLogger.E("itemCount = " + itemCount.ToString());
            base.RenderView(viewInfo);
            // The sending notice and the storage warning appear on two lines until a finish or
            // fail event replaces the message.
            RenderMsgView(guidanceTxt1 + "\n" + guidanceTxt2);
            // The back-key handler hooked here is unhooked in DestroyView.
            baseBgLayout.KeyEvent += onKeyPressedEvent;
        }
        /// <summary>
        /// Builds the bar container and bars, speaks the opening text once, and starts the 5-second
        /// spoken-text timer if none is running.
        /// </summary>
        protected override void RenderContentView()
        {
            MCLogger.E("");
            customizeBg = new Layout(LayoutTypes.LinearHorizontal);
            customizeBg.Name = "SendProgressBarLayout";
            customizeBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT_WIDTH;
            customizeBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT_WIDTH;
            customizeBg.BackgroundColor = Color.Transparent;
            customizeBg.LayoutParam.Align = Aligns.CenterVertical;
            customizeBg.LayoutParam.Padding.Left = 1;
            customizeBg.LayoutParam.Padding.Right = 1;
            basePopup.AddToCustom(customizeBg);
            // The two-bar layout gets a taller custom area (21) than the single bar (11).
            if (itemCount > 1)
            {
                basePopup.CustomHeight = 21;
            }
            else
            {
                 basePopup.CustomHeight = 11;
            }
            createPrgBar();
            if (firstEnter == true)
            {
                firstEnter = false;
                // The spoken text reads the button label from the popup, so it relies on
                // RenderButtonView's text already being set; otherwise GetButtonText(0) may return
                // a different value here.
                voiceText = guidanceTxt1 + ", " 
                           + guidanceTxt2 + ", " 
                           + Resources.COM_SID_PLEASE_WAIT_UPPER + ", "
                           + basePopup.GetButtonText(0) + ", "
                           + Resources.TV_SID_BUTTON;
                MCLogger.I("send art voicetext: " + voiceText);
                MCTts.Play(voiceText);
            }
            // The null check keeps repeated renders from adding a second timer; after
            // stopfiveScdsTimer clears the field, a later render would start a new one.
            if (fiveScdsTimer == null)
            {
                fiveScdsTimer = new Timer(5000);
                fiveScdsTimer.Tick += fiveScdsTimerTick;
                fiveScdsTimer.Start();
            }
        }
        /// <summary>
        /// While sending, the popup has a single Cancel button at index 0 and focus goes to it; the
        /// finish and fail branches change the buttons later.
        /// </summary>
        protected override void RenderButtonView()
        {
            MCLogger.E("RenderButtonView");
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, Resources.COM_SID_CANCEL);
            MCLogger.E("to set focus on popup button");
            basePopup.FocusedButtonIndex = 0;
        }
        /// <summary>
        /// Acts only on PopupCreated events. Button 0's current text tells the states apart: the
        /// go-to-photos text after a finish, otherwise Cancel while sending or OK after a failure.
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("");
            if (e.EventType == PopupBase.EventTypes.PopupCreated)
            {
                if (e.ButtonIndex == 0)
                {
                    // The finished state: leave the popup, then open either the art gallery by
                    // deep link or the art app, depending on IsAOTSendToArt.
                    if (basePopup.GetButtonText(0) == Resources.TV_SID_MYCONTENT_CBSEP_GO_TO_MY_PHOTOS)
                    {
                        stopSendAndReturn(0);
                        MCLogger.E($"current: {MCUtility.GetInstance().IsAOTSendToArt}");
                        if (MCUtility.GetInstance().IsAOTSendToArt)
                        {
                            MCLogger.E("to launch art gallery");
                            MCUtility.GetInstance().DeeplinkArtGallery();
                        }
                        else
                        {
                            MCUtility.GetInstance().LaunchArtApp();
                        }
                    }
                    else
                    {
                        // The cancel or acknowledge path: stop and leave, then, where the art
                        // gallery is supported, launch the art app with "CopyFinished" so it can
                        // react in the background.
                        MCLogger.E("OnCancelBtnClicked");
                        stopSendAndReturn(0);
                        if (MCUtility.GetInstance().IsArtGallerySupport)
                        {
                            MCLogger.E("cancel copy, to notify art app in the background");
                            MCUtility.GetInstance().LaunchArtApp("CopyFinished");
                        }
                    }
                }
                else if (e.ButtonIndex == 1)
                {
                    MCLogger.E("OnCLoseBtnClicked");
                    stopSendAndReturn(0);
                }
            }
        }

        /// <summary>
        /// Only a key-down of XF86Back is handled and consumed (returns true); every other key
        /// returns false and passes on.
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            bool consumed = false;
            MCLogger.E("key name = [" + e.Key.KeyPressedName + "]");
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                MCLogger.E("exit send");
                stopSendAndReturn(0);
                consumed = true;
            }
            return consumed;
        }

        /// <summary>
        /// The first bar shows the current file's percent and file name. The second bar, created
        /// only for more than one item, is labelled with the total text and shows the percent of
        /// files done.
        /// </summary>
        private void createPrgBar()
        {
            MCLogger.E("create first progressBar");
            fstPrgBar = new ProgressBarStack("C_ProgressBarStack_01");
            fstPrgBar.Name = "firstProgressBar";
            fstPrgBar.MinValue = 0;
            fstPrgBar.MaxValue = 100;
            fstPrgBar.CurrentValue = 0;
            fstPrgBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT_WIDTH;
            fstPrgBar.UnitSizeHeight = MCOSDDefines.POPUP_SEND_PRO_BAR_HEIGHT_ART;
            customizeBg.Add(fstPrgBar);
            MCLogger.E("itemCount = " + itemCount.ToString());
            if (itemCount > 1)
            {
                MCLogger.E("create second ProgressBar");
                scdPrgBar = new ProgressBarStack("C_ProgressBarStack_01");
                scdPrgBar.Name = "secondProgressBar";
                scdPrgBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT_WIDTH;
                scdPrgBar.UnitSizeHeight = MCOSDDefines.POPUP_SEND_PRO_BAR_HEIGHT_ART;
                scdPrgBar.MinValue = 0;
                scdPrgBar.MaxValue = 100;
                scdPrgBar.CurrentValue = 0;
                scdPrgBar.CurrentValue1Text = Resources.COM_TV_SID_TOTAL;
                customizeBg.Add(scdPrgBar);
                
            }
        }
        /// <summary>
        /// Stops the transfer with the given suspend value (0 from cancel and device change, 1 from
        /// power off and hide-popup), then resets navigation and clears the selection.
        /// </summary>
        private void stopSend(int  SuspendValue)
        {
            MCLogger.E("SuspendValue =" + SuspendValue.ToString());
            cntViewModel.StopSend(SuspendValue);
            cntViewModel.SetNavigation(0);
            cntViewModel.DeSelectAllItems();
        }
        /// <summary>
        /// The branch depends on itemCount from RenderView, so the handler always matches the
        /// layout that createPrgBar built.
        /// </summary>
        private void onUpdatePrgBarProcess(object para)
        {
            if (itemCount > 1)
            {
                onUpdateTwoPrgBarInfo(para);
            }
            else
            {
                onUpdateSinglePrgBarInfo(para);
            }
        }
        /// <summary>
        /// Handles single-item events. A null payload is ignored, and any other non-JsonObject
        /// payload fails the cast. The file name is shown on every event before the event code is
        /// checked.
        /// </summary>
        private void onUpdateSinglePrgBarInfo(object para)
        {
            MCLogger.E("para:" + para?.ToString());
            if (para == null)
            {
                MCLogger.E("para is null");
                return;
            }
            JsonObject jsonObject = (JsonObject)para;
            if(fstPrgBar != null)
            {
                fstPrgBar.CurrentValue1Text = (string)jsonObject["param_share_current_file_name"];
            }
            eventType = (int)jsonObject["param_event"];
            MCLogger.E("para_event: " + eventType.ToString());
            // On finish: show the success message and two buttons with focus on Close, fill the
            // bar, clear the selection, mark the send finished, start a 60 000 ms timer, and speak
            // the result. It then notifies the art app with "CopyFinished".
            if (eventType == MCGlobal.SEF_CSF_EVENT.SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED)
            {
                MCLogger.E("SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED done_count = " + doneCount.ToString());
                RenderMsgView(guidanceTxt3);
                basePopup.ButtonCount = 2;
                basePopup.SetButtonText(0, Resources.TV_SID_MYCONTENT_CBSEP_GO_TO_MY_PHOTOS);
                basePopup.SetButtonText(1, Resources.COM_SID_CLOSE);
                MCLogger.E("to set focus on popup button");
                basePopup.FocusedButtonIndex = 1;
                if (fstPrgBar != null)
                {
                    fstPrgBar.TotalValue1Text = "100 %";
                    fstPrgBar.CurrentValue = 100;
                }
                cntViewModel.DeSelectAllItems();
                cntViewModel.SetNavigation(0);
                sentFinished = true;
                MCLogger.E("add timer! ");
                StartTimer(60000);
                MCGlobal.GetInstance().HidePopupFlag = true;
                // voiceText is rebuilt only when button 0 has text; otherwise the previous text is
                // spoken again.
                if(null !=basePopup.GetButtonText(0))
                {
                    voiceText = guidanceTxt3 + ", "
                               + "100 %, "
                               + basePopup.GetButtonText(1) + ", "
                               + Resources.TV_SID_BUTTON;
                }
                // The 5-second timer is stopped before speaking so its ticks do not replay
                // progress text over the result.
                stopfiveScdsTimer();
                MCTts.Play(voiceText);
                //to notify art App 
                MCLogger.E(" to notify art app in the background");
                MCUtility.GetInstance().LaunchArtApp("CopyFinished");

            }
            else if (eventType == MCGlobal.SEF_CSF_EVENT.SEF_CSF_EVENT_SHARE_UPDATE_PROCESS)
            {
                totalFileSize = MCUtility.GetInstance().longTryParse(jsonObject["param_share_current_file_size"].ToString());
                doneFileSize = MCUtility.GetInstance().longTryParse(jsonObject["param_share_progress_file_size"].ToString());
                MCLogger.E("doneFileSize = " + doneFileSize.ToString());
                MCLogger.E("totalFileSize = " + totalFileSize.ToString());
                // Float ratio of sent to total bytes. For example, 2,500,000 of 10,000,000 gives
                // 0.25, which shows "25 %" and sets the bar to 25.
                var result = doneFileSize / (float)(totalFileSize * 1.0);
                if (fstPrgBar != null)
                {
                    // Math.Floor keeps the bar from reading 100 before the finish event; for
                    // example, 0.999 gives 99.
                    fstPrgBar.TotalValue1Text = Math.Floor((double)(result * 100)).ToString() + " %";
                    fstPrgBar.CurrentValue = (int)Math.Floor((double)(result * 100));
                }
            }
            else if (eventType == MCGlobal.SEF_CSF_EVENT.SEF_CSF_EVENT_SHARE_FAIL)
            {
                // A failure also sets HidePopupFlag before shareFailed cancels the send and shows
                // the failure message.
                MCLogger.E("copy to usb failed receive SEF_CSF_EVENT_SHARE_FAIL!");
                MCGlobal.GetInstance().HidePopupFlag = true;
                shareFailed();
            }
        }
        /// <summary>
        /// Handles multi-item events. Unlike the single-bar path, it has no null check on para.
        /// Counts, the "done of total" label and the file name are refreshed on every event,
        /// whatever its event code.
        /// </summary>
        private void onUpdateTwoPrgBarInfo(object para)
        {
            MCLogger.E("para:" + para?.ToString());
            JsonObject jsonObject = (JsonObject)para;
            totalCount = MCUtility.GetInstance().intTryParse(jsonObject["param_share_total_file_count"].ToString());
            doneCount = MCUtility.GetInstance().intTryParse(jsonObject["param_share_done_file_count"].ToString());
            MCLogger.E("doneCount = " + doneCount.ToString());
            string doneCountStr = doneCount.ToString();
            // Counts are zero-padded to two digits: 3 becomes "03", and 12 stays "12".
            if (doneCount >= 0)
            {
                if (doneCountStr.Length < 2)
                {
                    doneCountStr = doneCountStr.Insert(0, "0");
                }
            }
            string totalCountStr = totalCount.ToString();
            if (totalCountStr.Length < 2)
            {
                totalCountStr = totalCountStr.Insert(0, "0");
            }
            totalTxt2 = Resources.COM_TV_SID_MIX_OF;
            if (!string.IsNullOrEmpty(totalTxt2))
            {
                // IsReversed swaps which count fills {0} and {1}. With done 3 of 10, the normal
                // order gives {0}="03" and {1}="10", and the reversed order gives {0}="10" and
                // {1}="03".
                if (MCGlobal.GetInstance().IsReversed)
                {
                    totalTxt2 = totalTxt2.Replace("{0}", totalCountStr);
                    totalTxt2 = totalTxt2.Replace("{1}", doneCountStr);
                    MCLogger.E("totalTxt2 :" + totalTxt2);
                }
                else
                {
                    totalTxt2 = totalTxt2.Replace("{0}", doneCountStr);
                    totalTxt2 = totalTxt2.Replace("{1}", totalCountStr);
                    MCLogger.E("totalTxt2 :" + totalTxt2);
                }
            }
            if (scdPrgBar != null)
            {
                scdPrgBar.TotalValue1Text = totalTxt2;
            }
            if(fstPrgBar != null)
            {
                fstPrgBar.CurrentValue1Text = (string)jsonObject["param_share_current_file_name"];
            }

            eventType = (int)jsonObject["param_event"];
            MCLogger.E("para_event: " + eventType.ToString());
            // totalFileSize in this log still holds the value from the previous update-process
            // event.
            MCLogger.E("totalCount:" + totalCount.ToString() + " doneCount:" + doneCount.ToString() + " totalFileSize:" + totalFileSize.ToString());

            // Same finish handling as the single-bar path, but it also fills the second bar and
            // speaks totalTxt2 instead of a percentage.
            if (eventType == MCGlobal.SEF_CSF_EVENT.SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED)
            {
                MCLogger.E("send finished");
                RenderMsgView(guidanceTxt3);
                basePopup.ButtonCount = 2;
                basePopup.SetButtonText(0, Resources.TV_SID_MYCONTENT_CBSEP_GO_TO_MY_PHOTOS);
                basePopup.SetButtonText(1, Resources.COM_SID_CLOSE);
                MCLogger.E("to set focus on popup button");
                basePopup.FocusedButtonIndex = 1;
                if (fstPrgBar != null)
                {
                    fstPrgBar.CurrentValue = 100;
                    fstPrgBar.TotalValue1Text = "100 %";
                }
                if(scdPrgBar != null)
                {
                    scdPrgBar.CurrentValue = 100;
                }
                cntViewModel.DeSelectAllItems();
                cntViewModel.SetNavigation(0);
                MCLogger.E("add timer!");
                StartTimer(60000);
                MCGlobal.GetInstance().HidePopupFlag = true;
                if (null != basePopup.GetButtonText(0))
                {
                    voiceText = guidanceTxt3 + ", "
                               + totalTxt2 + ", "
                               + basePopup.GetButtonText(1) + ", "
                               + Resources.TV_SID_BUTTON;
                }
                stopfiveScdsTimer();
                MCTts.Play(voiceText);
                //to notify art App
                MCLogger.E("Copy finished to notify art app in the background");
                MCUtility.GetInstance().LaunchArtApp("CopyFinished");

            }
            else if (eventType == MCGlobal.SEF_CSF_EVENT.SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED)
            {
                MCLogger.E("SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED done_count = " + doneCount.ToString());
                if (fstPrgBar != null)
                {
                    fstPrgBar.CurrentValue = 100;
                }
                int scdVal = doneCount * 100 / totalCount;
                if (scdPrgBar != null)
                {
                    scdPrgBar.CurrentValue = scdVal;
                }
            }
            else if (eventType == MCGlobal.SEF_CSF_EVENT.SEF_CSF_EVENT_SHARE_UPDATE_PROCESS)
            {
                totalFileSize = MCUtility.GetInstance().longTryParse(jsonObject["param_share_current_file_size"].ToString());
                doneFileSize = MCUtility.GetInstance().longTryParse(jsonObject["param_share_progress_file_size"].ToString());
                MCLogger.E("doneFileSize = " + doneFileSize.ToString());
                MCLogger.E("totalFileSize = " + totalFileSize.ToString());
                var result = doneFileSize / (float)(totalFileSize * 1.0);
                if (fstPrgBar != null)
                {
                    fstPrgBar.TotalValue1Text = Math.Floor((double)(result * 100)).ToString() + " %";
                    fstPrgBar.CurrentValue = (int)Math.Floor((double)(result * 100));
                }
            }
            else if (eventType == MCGlobal.SEF_CSF_EVENT.SEF_CSF_EVENT_SHARE_FAIL)
            {
                MCLogger.E("copy to usb failed receive SEF_CSF_EVENT_SHARE_FAIL!");
                MCGlobal.GetInstance().HidePopupFlag = true;
                shareFailed();
            }
        }
        /// <summary>
        /// Stops the send with suspend value 0, resets navigation and the selection, and shows the
        /// failure message. Button 0 becomes OK, and OnPopupButtonClicked sends it down the cancel
        /// path.
        /// </summary>
        private void shareFailed()
        {
            MCLogger.E("shareFailed");
            cntViewModel.StopSend(0);
            cntViewModel.SetNavigation(0);
            cntViewModel.DeSelectAllItems();
            RenderMsgView(Resources.TV_COPY_FAILED);
            basePopup.SetButtonText(0, Resources.COM_SID_OK);
            StartTimer(60000);//From design, sometime copy failed will display five minutes when filesize is too big ,we need convert to sixty seconds to exit.
        }
        /// <summary>
        /// Stops, unhooks and disposes the timer, then clears the field; further calls do nothing
        /// because the field is null.
        /// </summary>
        private void stopfiveScdsTimer()
        {
            MCLogger.E("stopfiveScdsTimer");
            if (fiveScdsTimer != null)
            {
                fiveScdsTimer.Stop();
                fiveScdsTimer.Tick -= fiveScdsTimerTick;
                fiveScdsTimer.Dispose();
                fiveScdsTimer = null;
            }
        }
        /// <summary>
        /// On each 5-second tick, rebuilds the spoken text from the last event type and plays it.
        /// Returning true keeps the NUI timer running until stopfiveScdsTimer stops it.
        /// </summary>
        private bool fiveScdsTimerTick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("");
            if (fiveScdsTimer != null)
            {
                MCLogger.E("don't kill timer, eventType: " + eventType.ToString());
                try
                {
                    // On finish, it builds the result text, stops the timer and still plays that
                    // text once at the end of the try block.
                    if (eventType == MCGlobal.SEF_CSF_EVENT.SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED)
                    {
                        MCLogger.E("copy all file finished");
                        if (itemCount > 1)
                        {
                            if (null != basePopup.GetButtonText(0))
                            {
                                voiceText = guidanceTxt3 + ", "
                                           + totalTxt2 + ", "
                                           + basePopup.GetButtonText(1) + ", "
                                           + Resources.TV_SID_BUTTON;
                            }
                        }
                        else
                        {
                            // The single-item text reads the bar's CurrentValue, so it speaks the
                            // last floored percent, for example "37 %".
                            if (null != basePopup.GetButtonText(0))
                            {
                                voiceText = guidanceTxt3 + ", "
                                           + fstPrgBar.CurrentValue.ToString() + " %, "
                                           + basePopup.GetButtonText(1) + ", "
                                           + Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("all finished voiceText: " + voiceText);
                        stopfiveScdsTimer(); //if send finished, kill timer.
                        MCLogger.E("if send finished, kill five seconds timer");
                    }
                    else if (eventType == MCGlobal.SEF_CSF_EVENT.SEF_CSF_EVENT_SHARE_UPDATE_PROCESS
                    || eventType == MCGlobal.SEF_CSF_EVENT.SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED)
                    {
                        MCLogger.E("sending......");
                        MCLogger.E("doneCount = " + doneCount.ToString() + ", totalCount = " + totalCount.ToString());
                        if (itemCount > 1)
                        {
                            if (null != basePopup.GetButtonText(0))
                            {
                                voiceText = guidanceTxt1 + ", "
                                           + guidanceTxt2 + ", "
                                           + totalTxt2 + ", "
                                           + Resources.COM_SID_PLEASE_WAIT_UPPER + ", "
                                           + basePopup.GetButtonText(0) + ", "
                                           + Resources.TV_SID_BUTTON;
                            }
                        }
                        else
                        {
                            if (null != basePopup.GetButtonText(0))
                            {
                                voiceText = guidanceTxt1 + ", "
                                           + guidanceTxt2 + ", "
                                           + fstPrgBar.CurrentValue.ToString() + " %, "
                                           + Resources.COM_SID_PLEASE_WAIT_UPPER + ", "
                                           + basePopup.GetButtonText(0) + ", "
                                           + Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("update voiceText: " + voiceText);
                    }
                    else if (eventType == MCGlobal.SEF_CSF_EVENT.SEF_CSF_EVENT_SHARE_FAIL)
                    {
                        if (itemCount > 1)
                        {
                            if (null != basePopup.GetButtonText(0))
                            {
                                voiceText = Resources.TV_COPY_FAILED + ", "
                                           + totalTxt2 + ", "
                                           + basePopup.GetButtonText(0) + ", "
                                           + Resources.TV_SID_BUTTON;
                            }
                        }
                        else
                        {
                            if (null != basePopup.GetButtonText(0))
                            {
                                voiceText = Resources.TV_COPY_FAILED + ", "
                                           + basePopup.GetButtonText(0) + ", "
                                           + Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("send fail voiceText: " + voiceText);
                    }
                    // If no event has arrived yet, or the event code matches no branch, the
                    // earlier voiceText is replayed unchanged. Any exception while building or
                    // playing the text is caught and logged, so the tick still returns true.
                    MCTts.Play(voiceText, true);
                }
                catch (global::System.Exception error)
                {
                    MCLogger.E("Tts play voice text error: " + error.Message);
                }

            }
            return true;
        }

        /// <summary>
        /// Stops the timer and the send only while sentFinished is false, then always calls the
        /// router's Back twice.
        /// </summary>
        private void stopSendAndReturn(int SuspendValue)
        {
            MCLogger.E("");
            if (!sentFinished)
            {
                MCLogger.E("to cancel sending ");
                stopfiveScdsTimer();
                stopSend(SuspendValue);
            }
            MCRouter.GetInstance().Back();
            MCRouter.GetInstance().Back();
        }
        /// <summary>
        /// A device change cancels with suspend value 0 and leaves the popup.
        /// </summary>
        private void onDeviceChange(object o)
        {
            MCLogger.E("deviceChange in send to art");
            stopSendAndReturn(0);
        }
        /// <summary>
        /// Power off cancels with suspend value 1 and leaves the popup.
        /// </summary>
        public void onPowerOff(object o)
        {
            MCLogger.E("power Off in send to art");
            stopSendAndReturn(1);
        }
        /// <summary>
        /// Stops the send with value 1 without navigating. It acts only when the send is not marked
        /// finished and HidePopupFlag has been set to true by a finish, a failure or DestroyView.
        /// </summary>
        private void onHidePopup(object o)
        {
            MCLogger.E("");
            if (!sentFinished && MCGlobal.GetInstance().HidePopupFlag)
            {
                MCLogger.E("to cancel sending ");
                stopSend(1);
            }
        }

        /// <summary>
        /// Sets HidePopupFlag to true and fires any pending "Refresh". It then stops the timer,
        /// unhooks the key handler, disposes both bars and removes the mediator handlers before the
        /// base teardown.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            MCGlobal.GetInstance().HidePopupFlag = true;
            if (MCGlobal.GetInstance().WaitRefresh)
            {
                MCGlobal.GetInstance().WaitRefresh = false;
                EventMediator.Trigger("Refresh", null);
            }
            stopfiveScdsTimer();
            if (baseBgLayout != null)
            {
                baseBgLayout.KeyEvent -= onKeyPressedEvent;
            }
            MCUtility.GetInstance().ComponentDispose(fstPrgBar);
            MCUtility.GetInstance().ComponentDispose(scdPrgBar);
            UnregisterListenerEvent();
            base.DestroyView(null);
        }
        /// <summary>
        /// Termination of the process is handled the same way as a device change: cancel with value
        /// 0 and navigate back.
        /// </summary>
        private void onProcessTerminate(object o)
        {
            MCLogger.E("");
            onDeviceChange(o);
        }
    }
}
