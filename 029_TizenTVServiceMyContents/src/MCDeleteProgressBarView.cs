/*
 * Shows a popup that tracks the deletion of the selected items of an MCContentViewModel, driven by
 * events received through EventMediator. The constructor subscribes the handlers. RenderView reads
 * the view model and the selected count, and RenderContentView builds the progress bars, starts a
 * five-second announcement timer and only then calls DeleteItem. Each "UpdateProgressBarInfo"
 * event goes to the single-bar or the two-bar updater, chosen by itemCount. On success or failure
 * the button becomes OK and a 60-second timer routes back. Cancel, Back, power, device and
 * termination events cancel through stopSendAndReturn, and DestroyView stops the timers, disposes
 * the bars and unsubscribes.
 */
namespace Tizen.TV.Service.MyContents
{
    using Tizen.TV.FLUX.Component;
    using Tizen.NUI.BaseComponents;
    using TextResources;
    using Key = Tizen.NUI.Key;
    using Tizen.TV.Service.Flux.SAF;
    using global::System;
    using global::System.Text.Json.Nodes;

    /// <summary>
    /// Builds on the base popup members basePopup and baseBgLayout. The fields below are shared
    /// between the event handlers, the two timer callbacks and the button and key handlers.
    /// </summary>
    internal class MCDeleteProgressBarView : MCBasePopupView
    {
        /// <summary>
        /// Taken from the popup parameter in RenderView. DeleteItem starts the deletion, and
        /// StopSend, SetNavigation and DeSelectAllItems cancel it or reset the selection.
        /// </summary>
        protected MCContentViewModel contentViewModel;
        MCBasePopupView.BasePopupPara popupParam = null;
        private Layout customerLayout = null;
        private ProgressBarStack firstProgressBar = null;
        private ProgressBarStack secondProgressBar = null;
        /// <summary>
        /// Overall percentage from 0 to 100, derived from doneCount and totalCount rounded to two
        /// decimals; for example 1 of 3 gives 0.33 and so 33.
        /// </summary>
        private int curValueCheck = 0;
        private string titleText = TextResources.Resources.COM_SID_DELETE;
        private int totalCount = 0;
        private int doneCount = 0;
        /// <summary>
        /// Ratio of doneCount to totalCount rounded to two decimals; it is only used to derive
        /// curValueCheck.
        /// </summary>
        private double doublePercent = 0;
        /// <summary>
        /// Set to true only when the all-files-finished event arrives. stopSendAndReturn and
        /// onHidePopup test it so that a completed deletion is not cancelled; the failure paths
        /// leave it false.
        /// </summary>
        private bool deleteFinished = false;

        /// <summary>
        /// 60-second timer that is created once the deletion ends in success or failure; its tick
        /// routes back to the previous view.
        /// </summary>
        private Tizen.NUI.Timer deleteViewTimer = null;
        /// <summary>
        /// Created in RenderContentView. Its tick returns true, so it keeps speaking every five
        /// seconds until stopfiveSecondsTimer disposes it.
        /// </summary>
        private Tizen.NUI.Timer fiveSecondsTimer = null;
        /// <summary>
        /// Selected count captured in RenderView. Above 1, a second bar is built and the two-bar
        /// updater is used; otherwise the single-bar updater is used.
        /// </summary>
        private int itemCount = 0;
        /// <summary>
        /// Lets the opening announcement be spoken only on the first RenderContentView call.
        /// </summary>
        private bool firstEnter = true;
        private string voiceText = "";
        /// <summary>
        /// Last event type received, stored so the five-second tick can choose between the success,
        /// failure or unchanged spoken text.
        /// </summary>
        private MCCommonDefine.CSFEventType eventType;
        /// <summary>
        /// "done of total" text, set only by the two-bar updater and reused in the spoken text for
        /// several items.
        /// </summary>
        private string deleteCountText = "";
        /// <summary>
        /// Set by onProcessTerminate; when it is true, DestroyView skips asking for the device list
        /// again.
        /// </summary>
        private bool termianteProcess = false;

        /// <summary>
        /// Subscribes five handlers that RemoveListenerEvent must remove with the same delegates.
        /// HidePopupFlag starts false, so onHidePopup does nothing until this view sets the flag on
        /// finish, on failure or in DestroyView.
        /// </summary>
        public MCDeleteProgressBarView()
        {
            MCLogger.E("construct");
            EventMediator.On("UpdateProgressBarInfo", onUpdateProgressBarInfo);
            EventMediator.On("HidePopup", onHidePopup);
            EventMediator.On("OnPowerChange", onPowerOff);
            EventMediator.On("OnDeviceChange", onDeviceChange);
            EventMediator.On("OnProcessTerminated", onProcessTerminate);
            MCGlobal.GetInstance().HidePopupFlag = false;
        }

        /// <summary>
        /// Called from DestroyView. If it were left out, the handlers would keep the disposed view
        /// reachable and would still act on later events.
        /// </summary>
        public void RemoveListenerEvent()
        {
            EventMediator.Remove("UpdateProgressBarInfo", onUpdateProgressBarInfo);
            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("OnPowerChange", onPowerOff);
            EventMediator.Remove("OnDeviceChange", onDeviceChange);
            EventMediator.Remove("OnProcessTerminated", onProcessTerminate);
        }
        #region BaseMainView
        /// <summary>
        /// Returns without rendering when viewInfo, its parameter or the view model is missing.
        /// itemCount is read before base.RenderView, so content built during that call sees the
        /// selected count.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ProgressBar view, to render view");
            if (viewInfo == null)
            {
                MCLogger.E("null view infor, return");
                return;
            }
            popupParam = viewInfo.navigateViewInfo.Parameter as MCBasePopupView.BasePopupPara;
            if (popupParam == null)
            {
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
            itemCount = contentViewModel.GetSelectCount();
            MCLogger.E("itemCount = " + itemCount);
            base.RenderView(viewInfo);

            // The message is two resource strings joined by a newline: the deleting notice and the
            // warning not to remove storage.
            RenderMsgView(TextResources.Resources.COM_SID_DELETING_KR_PANEL + "\n" + TextResources.Resources.TV_SID_TOGETER_NOT_REMOVE_STORAGE_WHILE_USE);
            // Attached after base.RenderView, because the handler is hooked on baseBgLayout;
            // DestroyView detaches it.
            baseBgLayout.KeyEvent += onKeyPressedEvent;
        }

        /// <summary>
        /// Builds the content once basePopup exists. The bars are created before DeleteItem is
        /// called, so the progress updaters, which return early when a bar is null, can reflect the
        /// first events.
        /// </summary>
        protected override void RenderContentView()
        {
            MCLogger.E("RenderContentView");
            if (null == basePopup)
            {
                MCLogger.E("null base popup, return");
                return;
            }

            // Box layout that stretches to the popup width and takes its height from the one or
            // two bars added to it.
            customerLayout = new Layout(LayoutTypes.Box);
            customerLayout.Name = "deleteProgressBarLayout";

            customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            customerLayout.BackgroundColor = Tizen.NUI.Color.Transparent;
            customerLayout.LayoutParam.Align = Aligns.Center;
            customerLayout.LayoutParam.Padding.Left = 1;
            customerLayout.LayoutParam.Padding.Right = 1;

            createSingleProgressBarPopup();

            basePopup.AddToCustom(customerLayout);
            // The opening announcement joins the title, the message lines, the wait prompt and the
            // current button label, which is Cancel at this point.
            if (firstEnter)
            {
                firstEnter = false;
                voiceText = titleText + ", " + TextResources.Resources.COM_SID_DELETING_KR_PANEL + ", " + TextResources.Resources.TV_SID_TOGETER_NOT_REMOVE_STORAGE_WHILE_USE +
                        ", " + TextResources.Resources.COM_SID_PLEASE_WAIT_UPPER + ", " + basePopup?.GetButtonText(0) + ", " + TextResources.Resources.TV_SID_BUTTON;
                MCLogger.I("delete view voiceText: " + voiceText);
                MCTts.Play(voiceText, false);
            }
            // The null check stops a repeated render from creating a second five-second timer.
            if (fiveSecondsTimer == null)
            {
                fiveSecondsTimer = new Tizen.NUI.Timer(5000);
                fiveSecondsTimer.Tick += fiveSecondsTimer_Tick;
                fiveSecondsTimer.Start();
            }
            // Starts the deletion. Progress comes back asynchronously through the
            // "UpdateProgressBarInfo" event.
            contentViewModel.DeleteItem();
        }


        #endregion

        /// <summary>
        /// Shows a single button labelled Cancel. The finish and failure paths relabel it OK, and
        /// OnCancelBtnClicked branches on that label.
        /// </summary>
        protected override void RenderButtonView()
        {
            MCLogger.E("");
            basePopup.ButtonCount = 1;            
            basePopup.SetButtonText(0, TextResources.Resources.COM_SID_CANCEL);
            basePopup.FocusedButtonIndex = 0;
        }
        /// <summary>
        /// With Cancel, the deletion is cancelled if unfinished and the view routes back; with OK,
        /// it only routes back. In every case, including an empty or other label, "DeleteUpdate" is
        /// triggered so the list refreshes.
        /// </summary>
        private void OnCancelBtnClicked()
        {
            MCLogger.E("");
            string buttonText0 = basePopup.GetButtonText(0);
            if (!string.IsNullOrEmpty(buttonText0))
            {
                if (buttonText0.Equals(TextResources.Resources.COM_SID_CANCEL))
                {
                    MCLogger.E("cancel button is clicked");
                    stopSendAndReturn(0);
                }
                else if (buttonText0.Equals(TextResources.Resources.COM_SID_OK))
                {
                    MCLogger.E("OK button is clicked");
                    MCRouter.GetInstance().Back();
                }
            }

            updateGridListItemsAfterDelete();
        }

        /// <summary>
        /// Only Clicked events on button index 0 are handled; any other event type or index is
        /// ignored.
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("OnPopupButtonClicked");
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                if (e.ButtonIndex == 0)
                {
                    OnCancelBtnClicked();
                }
            }
        }

        /// <summary>
        /// The first bar shows the current file and its progress. The second bar, titled with the
        /// total label, shows overall progress and exists only when more than one item is selected.
        /// Both bars range from 0 to 100.
        /// </summary>
        private void createSingleProgressBarPopup()
        {
            MCLogger.E("create first progressBar");
            firstProgressBar = new ProgressBarStack("C_ProgressBarStack_01");
            firstProgressBar.Name = "firstProgressBar";
            firstProgressBar.MinValue = 0;
            firstProgressBar.MaxValue = 100;
            firstProgressBar.CurrentValue = 0;                        
            firstProgressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            firstProgressBar.UnitSizeHeight = MCOSDDefines.POPUP_DEL_PRO_HEIGHT;
            customerLayout.Add(firstProgressBar);

                MCLogger.E("itemCount = " + itemCount);
            if (itemCount > 1)
            {
                secondProgressBar = new ProgressBarStack("C_ProgressBarStack_01");
                secondProgressBar.Name = "secondProgressBar";
                secondProgressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                secondProgressBar.UnitSizeHeight = MCOSDDefines.POPUP_DEL_PRO_HEIGHT;
                secondProgressBar.MinValue = 0;
                secondProgressBar.MaxValue = 100;
                secondProgressBar.CurrentValue = 0;
                secondProgressBar.CurrentValue1Text = TextResources.Resources.COM_TV_SID_TOTAL;
                customerLayout.Add(secondProgressBar);
            }
        }

        /// <summary>
        /// SuspendValue is passed on to the view model unchanged: 1 from the power-off and
        /// hide-popup paths, and 0 otherwise. The navigation is then reset and all items are
        /// deselected.
        /// </summary>
        private void stopSend(int SuspendValue)
        {
            MCLogger.E("SuspendValue =" + SuspendValue);
            contentViewModel.StopSend(SuspendValue);
            contentViewModel.SetNavigation(0);
            contentViewModel.DeSelectAllItems();
        }
        /// <summary>
        /// Cancels only while deleteFinished is false, then routes back in either case. An
        /// exception from Back is logged instead of propagating to the event or key handler.
        /// </summary>
        private void stopSendAndReturn(int SuspendValue)
        {
            MCLogger.E("should cancel sending.");
            if (!deleteFinished)
            {
                MCLogger.E("to cancel sending ");
                stopSend(SuspendValue);
            }

            try
            {
                MCRouter.GetInstance().Back();
            }
            catch (Exception e)
            {
                MCLogger.E("stopSendAndReturn route back error: " + e.Message);
            }
        }

        /// <summary>
        /// delete more than one pvr file, update the two progress  Info 
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="param"></param>
        private void updateDelTwoProgressBarInfo(MCCommonDefine.CSFEventType eventType, JsonObject param)
        {
            // Several-item path: the first bar shows the current file name, and the second bar
            // shows the overall percentage with the "done of total" text. Both bars must exist,
            // otherwise the event is ignored.
            MCLogger.E("eventType: "+ eventType.ToString()+"param: "+param?.ToString());

            if ((null == firstProgressBar) || (null == secondProgressBar))
            {
                MCLogger.E("progressBar or secondProgressBar is null");
                return;
            }
            if (param == null)
            {
                MCLogger.E("param is null");
                return;
            }
            // Counts come from the event JSON through intTryParse.
            totalCount = MCUtility.GetInstance().intTryParse(param["param_share_total_file_count"].ToString());
            doneCount = MCUtility.GetInstance().intTryParse(param["param_share_done_file_count"].ToString());
            // A zero total leaves the bars unchanged, so no percentage is derived from a zero
            // divisor.
            if (totalCount == 0)
                {
                    MCLogger.E("totalCount = 0");
                    return;
                }
                // Counts under two digits are padded with a zero; for example done 3 of total 12
                // gives "03" and "12". A negative done count is not padded.
                string strDoneCount = doneCount.ToString();
                if (doneCount >= 0 && strDoneCount.Length < 2)
                {
                    strDoneCount = "0" + strDoneCount;
                }
                string strTotalCount = totalCount.ToString();
                if (strTotalCount.Length < 2)
                {
                    strTotalCount = "0" + strTotalCount;
                }
                // The resource text carries the {0} and {1} placeholders, which receive the padded
                // done and total counts.
                deleteCountText = Resources.COM_TV_SID_MIX_OF;
                MCLogger.E("deleteCountText :"+ deleteCountText);
                if (!string.IsNullOrEmpty(deleteCountText))
                {                   
                    deleteCountText = deleteCountText.Replace("{0}", strDoneCount);
                MCLogger.E("deleteCountText 1 :"+ deleteCountText);
                    deleteCountText = deleteCountText.Replace("{1}", strTotalCount);
                MCLogger.E("deleteCountText 2 :"+ deleteCountText);
                }           
                if (secondProgressBar != null)
                secondProgressBar.TotalValue1Text = deleteCountText;
                if (firstProgressBar != null)
                firstProgressBar.CurrentValue1Text = (string)param["param_share_current_file_name"];
                // For example 2 of 3 gives 0.666…, which rounds to 0.67, so curValueCheck is 67.
                doublePercent = doneCount / (totalCount * 1.0);
                doublePercent = Math.Round(doublePercent,2);
                MCLogger.E("doublePercent = " + doublePercent);
                curValueCheck = (int)(doublePercent * 100);
                MCLogger.E("curValueCheck = " + curValueCheck);
            // Success: marks the deletion finished, switches the message and the button to OK,
            // fills the first bar and sets the second to the overall percentage. It then starts
            // the 60-second timer and sets HidePopupFlag.
            if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_ALL_FILE_FINISHED)
            {
                MCLogger.E("all file are deleted");
                deleteFinished = true;
                RenderMsgView(TextResources.Resources.TV_SID_DELETED_SUCCESSFULLY);
                basePopup.SetButtonText(0, TextResources.Resources.COM_SID_OK);
                MCLogger.E("change cancelButton text with OK");
                if (firstProgressBar != null)
                {
                    firstProgressBar.CurrentValue = 100;
                    firstProgressBar.TotalValue1Text = "100 %";
                }
                if (secondProgressBar != null)
                {
                    secondProgressBar.CurrentValue = curValueCheck;
                }
                try
                {
                        contentViewModel.SetNavigation(0);
                }
                catch (Exception e)
                {
                        MCLogger.E("error: " + e.Message);
                }               
                startTimer();
                    MCGlobal.GetInstance().HidePopupFlag = true;
                if (basePopup.GetButtonText(0) != null)
                {
                    //OK button
                    voiceText = Resources.TV_SID_DELETED_SUCCESSFULLY + ", " + deleteCountText + ", " +
                            basePopup.GetButtonText(0) + ", " + Resources.TV_SID_BUTTON;
                }
                // The five-second timer is stopped here, so the success text is spoken once now
                // and not repeated by its tick.
                stopfiveSecondsTimer();
                MCTts.Play(voiceText, false);
            }
            else if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_ONE_FILE_FINISHED)
            {
                // One file done: the first bar is filled, and the second bar moves to the overall
                // percentage computed above.
                MCLogger.E("one is deleted");
                //update the first progress bar Info
                    if (firstProgressBar != null)
                    {
                        firstProgressBar.CurrentValue = 100;
                        firstProgressBar.TotalValue1Text = "100 %";
                    }
                    MCLogger.E("doneCount: " + doneCount + "totalCount: " + totalCount + "curValueCheck: " + curValueCheck);
                    //update the second progress bar Info
                    if (secondProgressBar != null)
                    {
                        secondProgressBar.CurrentValue = curValueCheck;
                    }
                }
                else if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_FAIL)
                {
                    // Failure: cancels with value 0 while deleteFinished stays false, shows the
                    // failure message, relabels the button OK and starts the 60-second timer. The
                    // five-second timer is not stopped here, so its tick keeps speaking the
                    // failure text.
                    MCLogger.E("eventType  = " + eventType + "delete pvr data failed");
                    try
                    {
                        stopSend(0);
                        RenderMsgView(Resources.COM_SID_DELETE_FAILED);
                        basePopup.SetButtonText(0, TextResources.Resources.COM_SID_OK);
                        startTimer();
                        MCGlobal.GetInstance().HidePopupFlag = true;
                    }
                    catch (Exception e)
                    {
                        MCLogger.E("error: " + e.Message);
                    }                    
                }

            
        }

        /// <summary>
        /// Single-item path: any event sets the first bar to the overall count percentage and the
        /// file name. A file-update event then replaces this with per-file byte progress.
        /// </summary>
        private void updateDelOneProgressBarInfo(MCCommonDefine.CSFEventType eventType, JsonObject param)
        {
            MCLogger.E("param"+ param?.ToString());

            if (firstProgressBar == null)
            {
                MCLogger.E("firstProgressBar is null");
                return;
            }
            if (param == null)
            {
                MCLogger.E("error: param is null");
                return;
            }
            // If parsing throws, the exception is logged and totalCount and doneCount keep their
            // previous values.
            try
            {
                totalCount = MCUtility.GetInstance().intTryParse(param["param_share_total_file_count"].ToString());
                doneCount = MCUtility.GetInstance().intTryParse(param["param_share_done_file_count"].ToString());
            }
            catch (Exception e)
            {
                MCLogger.E("Exception  error: " + e.Message);
            }
            
            MCLogger.E("totalCount:" + totalCount + " doneCount:" + doneCount);
            if (totalCount == 0)
            {
                MCLogger.E("totalCount = 0");
                return;
            }
            // For example, 0 done of 1 gives 0 and 1 of 1 gives 100.
            doublePercent = doneCount / (totalCount * 1.0);
            doublePercent = Math.Round(doublePercent, 2);
            MCLogger.E("doublePercent = " + doublePercent);
            curValueCheck = (int)(doublePercent * 100);

            if (firstProgressBar != null)
            {
                firstProgressBar.CurrentValue1Text = (string)param["param_share_current_file_name"]; //currentfilename
                firstProgressBar.CurrentValue = curValueCheck;
                firstProgressBar.TotalValue1Text = curValueCheck.ToString() + "%";
            }
            MCLogger.E("all file delete eventType = " + eventType);
            // Success: the bar is forced to 100, the button becomes OK, and the selection and
            // navigation are reset in the same order as stopSend. The 60-second timer is started
            // and the five-second timer is stopped before speaking.
            if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_ALL_FILE_FINISHED)
            {
                deleteFinished = true;
                
                RenderMsgView(TextResources.Resources.TV_SID_DELETED_SUCCESSFULLY);
                if (firstProgressBar != null)
                {
                    firstProgressBar.TotalValue1Text = "100 %";
                    firstProgressBar.CurrentValue = 100;
                }
                basePopup.SetButtonText(0, TextResources.Resources.COM_SID_OK);               
                try
                {
                    MCLogger.E("SetNavigation");
                        contentViewModel.DeSelectAllItems();                    
                        contentViewModel.SetNavigation(0);                    
                }
                catch (Exception e)
                {
                    MCLogger.E("set navigation  error: " + e.Message);
                }
                startTimer();
                    MCGlobal.GetInstance().HidePopupFlag = true;                
                if (firstProgressBar != null && basePopup.GetButtonText(0) != null)
                {
                    // The spoken success text includes the bar value, which is 100 here, followed
                    // by the percent word.
                    voiceText = Resources.TV_SID_DELETED_SUCCESSFULLY + ", " + firstProgressBar.CurrentValue + ", " + Resources.TV_SID_PERCENT + ", " +
                            basePopup.GetButtonText(0) + ", " + Resources.TV_SID_BUTTON;
                }
                stopfiveSecondsTimer();
                MCTts.Play(voiceText, false);
            }
            else if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_FILE_UPDATE)
            {
                // Byte progress for the current file; for example 250 of 1000 bytes gives 0.25, so
                // the bar shows 25 and the text "25%". Math.Floor drops the fraction, so 99.9
                // shows as 99.
                long totalFileSize = (MCUtility.GetInstance().longTryParse(param["param_share_current_file_size"].ToString()));
                long doneFileSize = MCUtility.GetInstance().longTryParse(param["param_share_success_file_size"].ToString());
                MCLogger.E("doneFileSize = " + doneFileSize + "  totalFileSize = " + totalFileSize);
                float percent = doneFileSize / (float)(totalFileSize * 1.0);
                MCLogger.E("percent = " + percent);
                if (firstProgressBar != null)
                {
                    firstProgressBar.TotalValue1Text = Math.Floor(percent * 100).ToString() + "%";
                    firstProgressBar.CurrentValue = (int)Math.Floor(percent * 100);
                }
            }
            else if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_FAIL)
            {
                // The timer and the flag are set before the try, so they take effect even if
                // stopSend or the relabelling throws.
                startTimer();
                    MCGlobal.GetInstance().HidePopupFlag = true;
                try
                {
                    stopSend(0);
                    RenderMsgView(Resources.COM_SID_DELETE_FAILED);
                    basePopup.SetButtonText(0, TextResources.Resources.COM_SID_OK);
                    MCLogger.E("change cancelButton text with OK");                 
                }
                catch (Exception e)
                {
                    MCLogger.E("set stopSend & setNavigation  error: " + e.Message);
                }
            }           
        }

        /// <summary>
        /// start Timer when delete finished
        /// </summary>
        private void startTimer()
        {
            // Creates the 60-second timer only when none exists, so repeated finish or failure
            // events do not restart its countdown.
            MCLogger.E("start timer");
            if (deleteViewTimer == null)
            {
                deleteViewTimer = new Tizen.NUI.Timer(60000);
                deleteViewTimer.Tick += deletePopupViewTimer_Tick;
                deleteViewTimer.Start();
            }
        }

        /// <summary>
        /// update progress info
        /// </summary>
        /// <param name="o"></param>
        private void onUpdateProgressBarInfo(object o)
        {
            // The payload is cast to JsonObject. The "param_event" value is read as an int,
            // converted to the enum and kept in the eventType field for the five-second tick.
            JsonObject param = (JsonObject)o;
            if (param == null)
            {
                MCLogger.E("param is null, return");
                return;
            }
            eventType = (MCCommonDefine.CSFEventType)(int)param["param_event"];
            // itemCount is set only in RenderView, so every event of one deletion goes to the same
            // updater.
            if (itemCount < 2)// only 1 pvr data, update only one Progress Bar Info
            {
                MCLogger.E("to delete one pvr file");
                updateDelOneProgressBarInfo(eventType, param);
            }
            else
            {
                MCLogger.E("to delete more than one pvr file");
                updateDelTwoProgressBarInfo(eventType, param);
            }
        }

        /// <summary>
        /// destroy updateView and return from delete view to previous view 
        /// </summary>
        private bool deletePopupViewTimer_Tick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            // Stops and disposes the timer before routing back; without this, the true return
            // value would keep it firing every 60 seconds. It then triggers the list refresh.
            MCLogger.E("timer Callback deletePopupViewTimer_Tick");
            stopDeleteTimer();
            //switch back to original view
            MCRouter.GetInstance().Back();
            updateGridListItemsAfterDelete();
            return true;
        }

        /// <summary>
        /// after five Seconds, play voice
        /// </summary>
        private bool fiveSecondsTimer_Tick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            // For the success and failure states it rebuilds the closing text, using the count
            // text when several items are selected. In any other state it repeats the current
            // voiceText, which is the opening announcement. Only the success branch stops the
            // timer, so after a failure it keeps repeating.
            MCLogger.E("timer Callback fiveSecondsTimer_Tick");
            if (fiveSecondsTimer != null)
            {
                MCLogger.E("don't kill timer, eventType: "+eventType);
                try
                {
                    if (eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_ALL_FILE_FINISHED)
                    {
                        if (itemCount > 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = Resources.TV_SID_DELETED_SUCCESSFULLY + ", " + deleteCountText + ", " +
                                        basePopup.GetButtonText(0) + ", " + Resources.TV_SID_BUTTON;
                            }
                        }
                        else
                        {
                            if (firstProgressBar != null && basePopup?.GetButtonText(0) != null)
                            {
                                voiceText = Resources.TV_SID_DELETED_SUCCESSFULLY + ", " + firstProgressBar.CurrentValue + ", " + Resources.TV_SID_PERCENT + ", " +
                                        basePopup.GetButtonText(0) + ", " + Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("delete all finished voiceText: " + voiceText);
                        stopfiveSecondsTimer();
                        MCLogger.E("if delete finished, kill five seconds timer");
                    }
                    else if(eventType == MCCommonDefine.CSFEventType.CSF_EVENT_SHARE_FAIL)
                    {
                        if (itemCount > 1)
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = Resources.COM_SID_DELETE_FAILED + ", " + deleteCountText + ", " +
                                        basePopup.GetButtonText(0) + ", " + Resources.TV_SID_BUTTON;
                            }
                        }
                        else
                        {
                            if (basePopup.GetButtonText(0) != null)
                            {
                                voiceText = Resources.COM_SID_DELETE_FAILED + ", " + 
                                        basePopup.GetButtonText(0) + ", " + Resources.TV_SID_BUTTON;
                            }
                        }
                        MCLogger.I("delete fail voiceText: " + voiceText);
                    }
                    // Play receives true here, while the one-time announcements pass false.
                    MCTts.Play(voiceText, true);
                }
                catch (Exception ex)
                {
                    MCLogger.E("Tts play voice text error: " + ex.Message);
                }
            }
            return true;
        }

        /// <summary>
        /// Raises "DeleteUpdate" with a null payload. Exceptions from the handlers are logged, so
        /// the button, key and timer callbacks that call this do not fail.
        /// </summary>
        private void updateGridListItemsAfterDelete()
        {
            try
            {
                EventMediator.Trigger("DeleteUpdate", null);
            }
            catch (Exception e)
            {
                MCLogger.E("refresh,  error: " + e.Message);
            }
        }

        /// <summary>
        /// press back key and stop deleting
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            // Handles only the Back key on key-down: it cancels if unfinished, routes back,
            // refreshes the list and returns true to consume the key. Any other key returns false.
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("e.KeyPressedName = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    MCLogger.E("exit infoview");
                    // Timers are stopped here only once the 60-second timer exists, that is, after
                    // a finish or a failure. Otherwise the five-second timer runs until
                    // DestroyView calls stopTimer.
                    if (deleteViewTimer != null)
                    {
                        stopTimer();
                    }

                    stopSendAndReturn(0);
                    updateGridListItemsAfterDelete();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// stop delete Timer
        /// </summary>
        private void stopDeleteTimer()
        {
            // Stops the timer, unsubscribes, disposes it and clears the field, so a later
            // startTimer can create a new one.
            if (deleteViewTimer != null)
            {
                deleteViewTimer.Stop();
                deleteViewTimer.Tick -= deletePopupViewTimer_Tick;
                deleteViewTimer.Dispose();
                deleteViewTimer = null;
            }
        }

        /// <summary>
        /// kill five seconds Timer
        /// </summary>
        private void stopfiveSecondsTimer()
        {
            // Same teardown for the five-second timer. Setting the field to null lets the null
            // checks in RenderContentView and the tick handler see that it is gone.
            if (fiveSecondsTimer != null)
            {
                fiveSecondsTimer.Stop();
                fiveSecondsTimer.Tick -= fiveSecondsTimer_Tick;
                fiveSecondsTimer.Dispose();
                fiveSecondsTimer = null;
            }
        }

        /// <summary>
        /// Used by the Back key path and by DestroyView to tear down both timers.
        /// </summary>
        private void stopTimer()
        {
            MCLogger.E("StopTimer");
            stopDeleteTimer();
            stopfiveSecondsTimer();
        }

        /// <summary>
        /// power off, cancel sending
        /// </summary>
        public void onPowerOff(object o)
        {
            // Power change cancels with suspend value 1 instead of 0, then routes back.
            MCLogger.E("onPowerOff ");
            stopSendAndReturn(1);
        }
        
        /// <summary>
        /// terminate progress, cancel sending
        /// </summary>
        /// <param name="o"></param>
        private void onProcessTerminate(object o)
        {
            // Records the termination before sharing the device-change path, so that DestroyView
            // skips the device list refresh.
            MCLogger.E("onProcessTerminate ");
            termianteProcess = true;
            onDeviceChange(o);
        }
        /// <summary>
        /// event of device memory full/device mount/umount, cancel sending
        /// </summary>
        private void onDeviceChange(object o)
        {
            // Device events cancel with value 0 unless the deletion already finished, then route
            // back.
            MCLogger.E("delete progress bar  onDeviceChange, to cancel sending");
            stopSendAndReturn(0);
        }

        /// <summary>
        /// override DestroyView()
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            // Sets HidePopupFlag and fires a pending "Refresh" once, clearing WaitRefresh first.
            // It then tears down the timers, bars and subscriptions, and asks for the device list
            // again unless the process terminated.
            MCLogger.E("");
            MCGlobal.GetInstance().HidePopupFlag = true;
            if (MCGlobal.GetInstance().WaitRefresh)
            {
                MCGlobal.GetInstance().WaitRefresh = false;
                EventMediator.Trigger("Refresh", null);
            }
            stopTimer();
            MCUtility.GetInstance().ComponentDispose(firstProgressBar);
            MCUtility.GetInstance().ComponentDispose(secondProgressBar);
            RemoveListenerEvent();
            MCLogger.E("after delete, repeat get device list, for update device memory in headView");
            if (!termianteProcess)
            {
                MCLogger.E("Dit not terminate progress, update device list");
                // Requests all devices again after the deletion, so that the shown device memory
                // is updated.
                MCDeviceProvider.GetInstance().GetAllDevice();
            }
            if (baseBgLayout != null)
            {
                // Detaches the handler added in RenderView before the base teardown runs.
                baseBgLayout.KeyEvent -= onKeyPressedEvent;
            }
            base.DestroyView();
            MCLogger.E("end");
        }

        /// <summary>
        /// for power: off/low/factory reset
        /// </summary>
        private void onHidePopup(object o)
        {
            // Cancels with suspend value 1 only while the deletion is unfinished and HidePopupFlag
            // is true. This view sets that flag on failure and in DestroyView, so a hide request
            // while deletion is in progress is ignored.
            if (!deleteFinished && MCGlobal.GetInstance().HidePopupFlag)
            {
                MCLogger.E("to cancel sending ");
                stopSend(1);
            }
        }

    }
}
