/*
 * Shows the progress popup for sending selected content to a USB drive, and cancels or ends that
 * send on user or system events. RenderView reads the content view model from the navigation
 * parameter and counts the selected items. That count decides whether one progress bar or a
 * per-file bar plus a total bar is built, and which handler reads the "SendEvent" JSON updates.
 * Those updates move the bars, switch the popup to a success or failure message with an OK button,
 * and set the shared HidePopupFlag. A five-second timer rebuilds the spoken text from the latest
 * event type, while the sending runs. DestroyView stops the timer, detaches the key handler and
 * EventMediator listeners, and disposes the bars.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.MediaPlayer;
using TextResources;
using System.Text.Json.Nodes;
using System.Text.Json;

namespace Tizen.TV.Service.MyContents
{
    class MCSendProgressBarView : MCBasePopupView
    {
        /// <summary>
        /// Subscribes to five EventMediator events; each one must be removed again by
        /// RemoveListenerEvent, which DestroyView calls. HidePopupFlag starts false, so onHidePopup
        /// does not stop the send until a finish, failure or DestroyView sets it true.
        /// </summary>
        public MCSendProgressBarView() : base()
        {
            MCLogger.E("[SendProgressBarView!] construct");

            EventMediator.On("HidePopup", onHidePopup);

            EventMediator.On("OnPowerChange", onPowerOff);

            EventMediator.On("OnDeviceChange", onDeviceChange);

            EventMediator.On("OnProcessTerminated", onProcessTerminate);

            EventMediator.On("SendEvent", onUpdateProgressBarInfo);
            titleText = TextResources.TextResources.Resources.TV_SID_SEND_TO_USB_DRIVE;
            guidanceTxt1 = TextResources.TextResources.Resources.COM_TV_SENDING_DOT;
            guidanceTxt2 = TextResources.TextResources.Resources.TV_SID_TOGETER_NOT_REMOVE_STORAGE_WHILE_USE;

            MCGlobal.GetInstance().HidePopupFlag = false;
        }

        /// <summary>
        /// Removes the same five handler and event pairs that the constructor added.
        /// </summary>
        public void RemoveListenerEvent()
        {
            EventMediator.Remove("HidePopup", onHidePopup);

            EventMediator.Remove("OnPowerChange", onPowerOff);

            EventMediator.Remove("OnDeviceChange", onDeviceChange);

            EventMediator.Remove("OnProcessTerminated", onProcessTerminate);

            EventMediator.Remove("SendEvent", onUpdateProgressBarInfo);
        }

        /// <summary>
        /// Stops early, with nothing rendered, if the view info, the popup parameter or its
        /// MCContentViewModel is missing. When Parameter is null, popupParam keeps the value it
        /// already had.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            if (viewInfo == null)
            {
                MCLogger.E("view infor is null, return");
                return;
            }

            if (viewInfo.navigateViewInfo.Parameter != null)
            {
                popupParam = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
            }

            if (popupParam == null)
            {
                MCLogger.E("null popup param, return");
                return;
            }

            if (popupParam.Param != null)
            {
                contentViewModel = popupParam.Param as MCContentViewModel;
            }

            if (contentViewModel == null)
            {
                MCLogger.E("contentViewModel is null, return");
                return;
            }

            // The selection count chooses between one progress bar and two, and it decides which
            // update handler reads each "SendEvent".
            itemCount = contentViewModel.GetSelectCount();
            MCLogger.E("itemCount = " + itemCount);

            base.RenderView(viewInfo);
            RenderMsgView(guidanceTxt1 + "\n" + guidanceTxt2);

            // Back-key handling is attached to the background layout; DestroyView detaches it.
            baseBgLayout.KeyEvent += onKeyPressedEvent;
        }

        /// <summary>
        /// Builds a vertical, transparent layout with the progress bars and starts the five-second
        /// voice timer. The full spoken summary plays only on the first render, since firstEnter is
        /// cleared at once.
        /// </summary>
        protected override void RenderContentView()
        {
            MCLogger.E("RenderContentView");
            customerLayout = new Layout(LayoutTypes.LINEAR_VERTICAL)
            {

                Name = "SendProgressBarLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN,
                },
                BackgroundColor = Color.Transparent,
            };

            customerLayout.LayoutParam.Align = Aligns.CENTER;
            customerLayout.LayoutParam.Padding.Left = 1;
            customerLayout.LayoutParam.Padding.Right = 1;

            createSingleProgressBarPopup();
            if (firstEnter == true)
            {
                firstEnter = false;
                voiceText = titleText + ", " + guidanceTxt1 + ", " + guidanceTxt2 + ", " + TextResources.TextResources.Resources.COM_SID_PLEASE_WAIT_UPPER + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.I("send progress popup voiceText: " + voiceText);
                MCTts.Play(voiceText);
            }
            // startfiveSecondsTimer disposes any earlier timer first, so rendering again leaves
            // only one timer running.
            startfiveSecondsTimer();
            basePopup.AddToCustom(customerLayout);
        }


        /// <summary>
        /// The single button is index 0 and starts as Cancel; the finish and failure paths later
        /// relabel the same index as OK.
        /// </summary>
        protected override void RenderButtonView()
        {
            MCLogger.E("RenderButtonView");

            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_CANCEL);

            MCLogger.E("to set focus on popup button");
            basePopup.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// Only a CLICKED event on button 0 acts. It goes through stopSendAndReturn, which always
        /// navigates back and stops the send only while sentFinished is false.
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("OnPopupButtonClicked");

            if (e.EventType == PopupBase.EventTypes.CLICKED)
            {
                switch (e.ButtonIndex)
                {
                    case 0:
                        MCLogger.E("OnCancelBtnClicked");
                        stopSendAndReturn(0);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// On a key-down of XF86Back the send is cancelled the same way as the Cancel button.
        /// Returning true marks the key as handled; every other key and the key-up return false.
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            bool ret = false;
            MCLogger.E("e.KeyPressedName = [" + e.Key.KeyPressedName + "]");
            if ((e.Key.State == Key.StateType.Down) && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                MCLogger.E("exit send progress popup");
                stopSendAndReturn(0);

                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// The first bar always exists and shows the current file name and its percentage. A second
        /// bar, labelled as the total, is added only when more than one item is selected. Both use
        /// the range 0 to 100.
        /// </summary>
        private void createSingleProgressBarPopup()
        {
            MCLogger.E("createProgressBarPopup");

            MCLogger.E("create first progressBar");

            firstProgressBar = new ProgressBarStack("C_ProgressBarStack_01")
            {
                Name = "firstProgressBar",
                MinValue = 0,
                MaxValue = 100,
                CurrentValue = 0,
                LayoutParam =
                   {
                       WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT
                   },
                UnitSizeHeight = MCOSDDefines.POPUP_SEND_PRO_BAR_HEIGHT,
            };

            customerLayout.Add(firstProgressBar);

            MCLogger.E("itemCount = " + itemCount);
            if (itemCount > 1)
            {
                MCLogger.E("create second ProgressBar infor");
                secondprogressBar = new ProgressBarStack("C_ProgressBarStack_01")
                {
                    Name = "secondProgressBar",
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT
                    },
                    UnitSizeHeight = MCOSDDefines.POPUP_SEND_PRO_BAR_HEIGHT,
                    MinValue = 0,
                    MaxValue = 100,
                    CurrentValue = 0,
                    CurrentValue1Text = TextResources.TextResources.Resources.COM_TV_SID_TOTAL,
                };
                customerLayout.Add(secondprogressBar);
            }
        }

        /// <summary>
        /// To stop sending and suspend the operation.
        /// </summary>
        /// <param name="SuspendValue">COPY_SUSPEND_REASON</param>
        private void stopSend(int SuspendValue)
        {
            MCLogger.E("SuspendValue =" + SuspendValue);
            contentViewModel.StopSend(SuspendValue);
            contentViewModel.SetNavigation((int)MCContentViewModel.EditMode.Normal);
            contentViewModel.DeSelectAllItems();
        }

        /// <summary>
        /// Sends each update to the two-bar handler when more than one item is selected, and to the
        /// single-bar handler otherwise.
        /// </summary>
        private void onUpdateProgressBarInfo(object para)
        {
            if (itemCount > 1)
            {
                onUpdateTwoProgressBarInfo(para);
            }
            else
            {
                onUpdateSingleProgressBarInfo(para);
            }
        }

        /// <summary>
        /// Expects a JsonObject holding the event code, the current file name and the file sizes.
        /// The cast throws for any other non-null type.
        /// </summary>
        private void onUpdateSingleProgressBarInfo(object para)
        {
            MCLogger.E("para:" + para);
            if (para == null)
            {
                MCLogger.E("para is null");
                return;
            }

            JsonObject Json = (JsonObject)para;

            if (firstProgressBar != null)
            {
                firstProgressBar.CurrentValue1Text = (string)Json["param_share_current_file_name"];
            }

            // eventType is kept in a field, so the five-second tick can phrase its speech for the
            // latest event.
            eventType = (int)Json["param_event"];
            MCLogger.E("para_event: " + eventType.ToString());

            // On finish, the popup shows the success message and an OK button, fills the bar, and
            // resets the selection. sentFinished is set so that a later OK or Back only navigates
            // back. The 60000 ms timer of the base popup is started.
            if (eventType == (int)SEF_CSF_Event.SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED)
            {
                MCLogger.E("SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED done_count = " + doneCount.ToString());

                MCKpiLogger.AddEventLog("SEND_TO_USB");

                RenderMsgView(TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT);

                basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_OK);
                if (firstProgressBar != null)
                {
                    firstProgressBar.TotalValue1Text = "100 %";
                    firstProgressBar.CurrentValue = 100;
                }

                contentViewModel.DeSelectAllItems();
                contentViewModel.SetNavigation((int)MCContentViewModel.EditMode.Normal);

                sentFinished = true;

                MCLogger.E("add timer! ");
                StartTimer(60000);

                MCGlobal.GetInstance().HidePopupFlag = true;

                stopfiveSecondsTimer();
                if (basePopup.GetButtonText(0) != null)
                {
                    voiceText = TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT + "100 %" + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                }
                MCTts.Play(voiceText);
            }
            else if (eventType == (int)SEF_CSF_Event.SEF_CSF_EVENT_SHARE_PROGRESS)
            {
                // Sizes are parsed from their JSON text. The percentage is floored; for example,
                // 250 of 1000 bytes gives 0.25, shown as "25 %" with the bar at 25. Float division
                // by a zero size does not throw; it gives infinity or NaN.
                totalFileSize = MCUtility.GetInstance().longTryParse(Json["param_share_current_file_size"].ToString());
                doneFileSize = MCUtility.GetInstance().longTryParse(Json["param_share_progress_file_size"].ToString());
                MCLogger.E("doneFileSize = " + doneFileSize.ToString());
                MCLogger.E("totalFileSize = " + totalFileSize.ToString());
                float value = (float)doneFileSize / (float)(totalFileSize * 1.0);

                if (firstProgressBar != null)
                {
                    firstProgressBar.TotalValue1Text = Math.Floor(value * 100).ToString() + " %";
                    firstProgressBar.CurrentValue = (int)Math.Floor(value * 100);
                }
            }
            else if (eventType == (int)SEF_CSF_Event.SEF_CSF_EVENT_SHARE_FAIL)
            {
                MCLogger.E("copy to usb failed receive SEF_CSF_EVENT_SHARE_FAIL!");

                // HidePopupFlag is set before shareFailed, so a later "HidePopup" event reaches
                // stopSend if sentFinished is still false.
                MCGlobal.GetInstance().HidePopupFlag = true;
                shareFailed();
            }
        }

        /// <summary>
        /// Unlike the single-bar handler, this one has no null check on para and reads the file
        /// counts from every event before it looks at the event type.
        /// </summary>
        private void onUpdateTwoProgressBarInfo(object para)
        {
            MCLogger.E("JsonObject par" + para);
            JsonObject Json = (JsonObject)para;

            totalCount = MCUtility.GetInstance().intTryParse(Json["param_share_total_file_count"].ToString());
            doneCount = MCUtility.GetInstance().intTryParse(Json["param_share_done_file_count"].ToString());

            MCLogger.E("doneCount = " + doneCount.ToString());

            // Counts are padded to two digits: 3 becomes "03" and 12 stays "12". The done count is
            // padded only when it is not negative, while the total count is padded whenever its
            // text is shorter than two characters.
            string doneCountStr = doneCount.ToString();
            if (doneCount >= 0)
            {
                if (doneCountStr.Length < 2)
                {
                    doneCountStr = "0" + doneCountStr;
                }
            }
            string totalCountStr = totalCount.ToString();

            if (totalCountStr.Length < 2)
            {
                totalCountStr = "0" + totalCountStr;
            }

            totalTxt2 = TextResources.TextResources.Resources.COM_TV_SID_MIX_OF;

            if (!string.IsNullOrEmpty(totalTxt2))
            {
                // The template has {0} and {1} placeholders. With 3 done of 10, left-to-right text
                // puts "03" in {0} and "10" in {1}; when IsReversed is set, the two are swapped.
                if (MCGlobal.GetInstance().IsReversed)
                {//for RTL language
                    totalTxt2 = totalTxt2.Replace("{0}", totalCountStr);
                    totalTxt2 = totalTxt2.Replace("{1}", doneCountStr);
                    MCLogger.E("totalTxt2 :" + totalTxt2);
                }
                else
                {// for Other time 
                    totalTxt2 = totalTxt2.Replace("{0}", doneCountStr);
                    totalTxt2 = totalTxt2.Replace("{1}", totalCountStr);
                    MCLogger.E("totalTxt2 :" + totalTxt2);
                }
            }

            if (secondprogressBar != null)
            {
                secondprogressBar.TotalValue1Text = totalTxt2;
            }

            if (firstProgressBar != null)
            {
                firstProgressBar.CurrentValue1Text = (string)Json["param_share_current_file_name"];
                // curTitleText is the file name seen by the five-second tick, which compares it
                // with befTitletext to count how many ticks the same file has stayed current.
                curTitleText = (string)Json["param_share_current_file_name"];
            }


            eventType = (int)Json["param_event"];
            MCLogger.E("para_event: " + eventType.ToString());

            MCLogger.E("totalCount:" + totalCount + " doneCount:" + doneCount + " totalFileSize:" + totalFileSize);

            // This finish path matches the single-bar one but never sets sentFinished. A later OK,
            // Back, device change or power change therefore still calls stopSend before it
            // navigates back.
            if (eventType == (int)SEF_CSF_Event.SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED)
            {
                MCLogger.E("send finished");

                MCKpiLogger.AddEventLog("SEND_TO_USB");

                RenderMsgView(TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT);

                basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_OK);
                if (firstProgressBar != null)
                {
                    firstProgressBar.CurrentValue = 100;
                    firstProgressBar.TotalValue1Text = "100 %";
                }
                if (secondprogressBar != null)
                {
                    secondprogressBar.CurrentValue = 100;
                }

                contentViewModel.DeSelectAllItems();
                contentViewModel.SetNavigation((int)MCContentViewModel.EditMode.Normal);

                MCLogger.E("add timer!");
                StartTimer(60000);

                MCGlobal.GetInstance().HidePopupFlag = true;

                if (basePopup.GetButtonText(0) != null)
                {
                    voiceText = TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT + ", " + totalTxt2 + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                }
                stopfiveSecondsTimer();
                MCTts.Play(voiceText);
            }
            else if (eventType == (int)SEF_CSF_Event.SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED)
            {
                MCLogger.E("SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED done_count = " + doneCount.ToString());
                if (firstProgressBar != null)
                {
                    firstProgressBar.CurrentValue = 100;
                }

                // Integer division truncates: 2 done of 3 gives 200 / 3 = 66 on the total bar.
                int iSecondProgressBarValue = doneCount * 100 / totalCount;
                if (secondprogressBar != null)
                {
                    secondprogressBar.CurrentValue = iSecondProgressBarValue;
                }

                // count above 1 means the current file was the same at two or more ticks. The
                // progress text is then spoken again here, and the timer is restarted so the next
                // tick comes a full five seconds later.
                if (count > 1)
                {
                    if (basePopup.GetButtonText(0) != null)
                    {
                        voiceText = guidanceTxt1 + ", " + guidanceTxt2 + ", " + totalTxt2 + ", " + TextResources.TextResources.Resources.COM_SID_PLEASE_WAIT_UPPER + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                    }

                    MCTts.Play(voiceText);
                    startfiveSecondsTimer();
                }
            }
            else if (eventType == (int)SEF_CSF_Event.SEF_CSF_EVENT_SHARE_PROGRESS)
            {
                totalFileSize = MCUtility.GetInstance().longTryParse(Json["param_share_current_file_size"].ToString());
                doneFileSize = MCUtility.GetInstance().longTryParse(Json["param_share_progress_file_size"].ToString());
                MCLogger.E("doneFileSize = " + doneFileSize.ToString());
                MCLogger.E("totalFileSize = " + totalFileSize.ToString());
                float value = (float)doneFileSize / (float)(totalFileSize * 1.0);

                if (firstProgressBar != null)
                {
                    firstProgressBar.TotalValue1Text = Math.Floor(value * 100).ToString() + " %";
                    firstProgressBar.CurrentValue = (int)Math.Floor(value * 100);
                }
            }
            else if (eventType == (int)SEF_CSF_Event.SEF_CSF_EVENT_SHARE_FAIL)
            {
                MCLogger.E("copy to usb failed receive SEF_CSF_EVENT_SHARE_FAIL!");
                MCGlobal.GetInstance().HidePopupFlag = true;
                shareFailed();
            }
        }

        /// <summary>
        /// Treats a failure like a cancel with reason 0: it resets the view model, shows the
        /// failure text with an OK button, and starts the 60000 ms popup timer. sentFinished stays
        /// false.
        /// </summary>
        private void shareFailed()
        {
            MCLogger.E("shareFailed");
            contentViewModel.StopSend(0);
            contentViewModel.SetNavigation((int)MCContentViewModel.EditMode.Normal);
            contentViewModel.DeSelectAllItems();
            RenderMsgView(TextResources.TextResources.Resources.TV_COPY_FAILED);

            basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_OK);

            StartTimer(60000);
        }

        /// <summary>
        /// The old timer is stopped and unhooked before a new one is made, so the tick handler is
        /// never attached twice.
        /// </summary>
        private void startfiveSecondsTimer()
        {
            stopfiveSecondsTimer();
            fiveSecondsTimer = new Timer(5000);
            fiveSecondsTimer.Tick += fiveSecondsTimerTick;
            fiveSecondsTimer.Start();
        }

        /// <summary>
        /// Also works when no timer exists. Setting the field to null is what the tick handler
        /// checks before it speaks.
        /// </summary>
        private void stopfiveSecondsTimer()
        {
            MCLogger.E("[stopfiveSecondsTimer");

            if (fiveSecondsTimer != null)
            {
                fiveSecondsTimer.Stop();
                fiveSecondsTimer.Tick -= fiveSecondsTimerTick;
                fiveSecondsTimer.Dispose();
                fiveSecondsTimer = null;
            }
        }

        /// <summary>
        /// Rebuilds voiceText from the latest eventType and itemCount, then speaks it. After a
        /// finish, the timer is stopped on the same tick. Each text is built only when button 0 has
        /// text, so otherwise the previous voiceText is spoken again. Returning true keeps the NUI
        /// timer repeating. Exceptions from building or speaking are logged and not rethrown.
        /// </summary>
        private bool fiveSecondsTimerTick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("fiveSecondsTimer_Tick");
            if (fiveSecondsTimer != null)
            {
                MCLogger.E("don't kill timer, eventType: " + eventType);

                try
                {
                    if (eventType == (int)SEF_CSF_Event.SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED)
                    {
                        MCLogger.E("copy all file finished");
                        if (itemCount > 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT + ", " + totalTxt2 + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        else if (itemCount == 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                // For a single item the spoken percentage is read back from the
                                // first bar, so it matches what the bar shows.
                                voiceText = TextResources.TextResources.Resources.COM_BDP_SID_SUCCESSFULLY_SENT + ", " + firstProgressBar.CurrentValue + " %, " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("all finished voiceText: " + voiceText);
                        stopfiveSecondsTimer();
                        MCLogger.E("if send finished, kill five seconds timer");
                    }
                    else if (eventType == (int)SEF_CSF_Event.SEF_CSF_EVENT_SHARE_PROGRESS || eventType == (int)SEF_CSF_Event.SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED)
                    {
                        MCLogger.E("sending......");
                        MCLogger.E("doneCount = " + doneCount + ", totalCount = " + totalCount);
                        if (itemCount > 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = guidanceTxt1 + ", " + guidanceTxt2 + ", " + totalTxt2 + ", " + TextResources.TextResources.Resources.COM_SID_PLEASE_WAIT_UPPER + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;

                                // count rises by one while the same file name is seen at each
                                // tick, and it resets to 1 when the name changes. This tracking
                                // happens only for multi-item sends.
                                if (curTitleText == befTitletext)
                                {
                                    count++;
                                }
                                else
                                {
                                    befTitletext = curTitleText;
                                    count = 1;
                                }
                            }
                        }
                        else
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = guidanceTxt1 + ", " + guidanceTxt2 + ", " + firstProgressBar.CurrentValue + " %, " + TextResources.TextResources.Resources.COM_SID_PLEASE_WAIT_UPPER + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("update voiceText: " + voiceText);
                    }
                    else if (eventType == (int)SEF_CSF_Event.SEF_CSF_EVENT_SHARE_FAIL)
                    {
                        if (itemCount > 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = TextResources.TextResources.Resources.TV_COPY_FAILED + ", " + totalTxt2 + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        else
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = TextResources.TextResources.Resources.TV_COPY_FAILED + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("send fail voiceText: " + voiceText);
                    }
                    MCTts.Play(voiceText, true);
                }
                catch (Exception e1)
                {
                    MCLogger.E("Tts play voice text error: " + e1.Message);
                }
            }
            return true;
        }

        /// <summary>
        /// Navigation back always happens. The timer stop and the view-model cancel are skipped
        /// once sentFinished is true, so pressing OK after a single-item success does not cancel
        /// anything.
        /// </summary>
        private void stopSendAndReturn(int SuspendValue)
        {
            MCLogger.E("stopSendAndReturn, should cancel sending.");
            if (!sentFinished)
            {
                MCLogger.E("to cancel sending ");

                stopfiveSecondsTimer();
                stopSend(SuspendValue);
            }
            MCRouter.GetInstance().Back();
        }

        private void onDeviceChange(object o)
        {
            MCLogger.E("Send progress bar onDeviceChange, cancel sending");
            stopSendAndReturn(0);
        }

        /// <summary>
        /// Uses reason 1, the same reason as a hidden popup, while device change and process
        /// termination use 0.
        /// </summary>
        public void onPowerOff(object o)
        {
            MCLogger.E("Send progress bar onPowerOff, cancel sending");
            stopSendAndReturn(1);
        }

        /// <summary>
        /// Cancels with reason 1 but stays on this view. It acts only while sentFinished is false
        /// and HidePopupFlag is true; HidePopupFlag is false from construction until a finish or a
        /// failure sets it.
        /// </summary>
        private void onHidePopup(object o)
        {
            MCLogger.E("onHidePopup");

            if (!sentFinished && MCGlobal.GetInstance().HidePopupFlag)
            {
                MCLogger.E("to cancel sending ");
                stopSend(1);
            }
        }

        /// <summary>
        /// Sets HidePopupFlag before anything else. If a refresh was waiting, it sends "Refresh"
        /// once and clears WaitRefresh, so the refresh does not repeat. The device list is read
        /// again afterwards, unless the process is terminating.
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
            stopfiveSecondsTimer();
            if (baseBgLayout != null)
            {
                baseBgLayout.KeyEvent -= onKeyPressedEvent;
            }

            MCUtility.GetInstance().ComponentDispose(firstProgressBar);
            MCUtility.GetInstance().ComponentDispose(secondprogressBar);

            RemoveListenerEvent();
            MCLogger.E("after send, repeat get device list, for update device list memory");

            if (!termianteProcess)
            {
                MCDeviceProvider.GetInstance().GetAllDevice();
            }

            base.DestroyView(null);
        }

        /// <summary>
        /// termianteProcess must be set before the cancel and navigation back, so that the
        /// DestroyView they lead to skips reading the device list.
        /// </summary>
        private void onProcessTerminate(object o)
        {
            MCLogger.E("onProcessTerminate ");
            termianteProcess = true;
            onDeviceChange(o);
        }

        /// <summary>
        /// Holds the progress bars and is added to the popup's custom area.
        /// </summary>
        private Layout customerLayout;
        private BasePopupPara popupParam = null;
        private MCContentViewModel contentViewModel;
        private string titleText;
        private string guidanceTxt1;
        private string guidanceTxt2;
        private ProgressBarStack firstProgressBar;
        private ProgressBarStack secondprogressBar;
        private long totalFileSize;
        private long doneFileSize;
        /// <summary>
        /// The number of selected items, read once in RenderView; it decides one bar or two
        /// throughout the view.
        /// </summary>
        int itemCount;
        private int totalCount = 0;
        private int doneCount = 0;
        /// <summary>
        /// Set only by the single-item finish path; when true, cancel requests navigate back
        /// without stopping the send.
        /// </summary>
        private bool sentFinished = false;
        private bool firstEnter = true;
        private bool termianteProcess = false;
        private Timer fiveSecondsTimer;
        private string voiceText;
        /// <summary>
        /// Number of consecutive ticks at which curTitleText matched befTitletext; above 1, a
        /// file-finished event speaks the progress again.
        /// </summary>
        private int count = 0;
        private string befTitletext = "";
        private string curTitleText = "";
        /// <summary>
        /// The done/total text built from the template on each two-bar update. The timer and the
        /// finish speech reuse it.
        /// </summary>
        private string totalTxt2 = "";
        /// <summary>
        /// The last event code received; the five-second tick reads it to choose its spoken text.
        /// </summary>
        int eventType;
    }
}
