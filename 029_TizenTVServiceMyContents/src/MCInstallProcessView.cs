/*
 * Shows a modal progress popup while a downloadable app is fetched and installed, with one cancel
 * button and a spoken summary. The constructor subscribes to power, device and process-termination
 * events, and those listeners stay registered until RemoveListenerEvent is called.
 * RenderContentView builds the progress circle and message, then starts the install and registers
 * for installer callbacks. Each callback is moved onto the UI task scheduler to update progress,
 * lock cancelling once the download reaches 100, or navigate back on failure or success.
 * DestroyView unregisters the installer callback and triggers a pending refresh.
 */
using System;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using MyContents.src.Controllers;
using TextResources;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Popup view whose buttonDisabled flag is shared by the cancel button, the Back key and the
    /// installer callback.
    /// </summary>
    internal class MCInstallProcessView : MCBasePopupView
    {

        private Layout customerLayout;
        private TextBox installMesg;
        private ProgressCircle progressCircle;
        /// <summary>
        /// Built once in RenderContentView and passed to MCTts for speech.
        /// </summary>
        private string voiceText;

        /// <summary>
        /// Static, so it is shared by every instance; it serialises installer continuations that
        /// read or replace progressCircle.
        /// </summary>
        private readonly static object progressCircleLock = new object();

        /// <summary>
        /// Assigned only from the navigation parameter; if it stays null, RenderView stops before
        /// any base rendering.
        /// </summary>
        private BasePopupPara popupParam = null;
        private MCContentBaseModel itemBase = null;
        private MCContentModel itemData = null;

        /// <summary>
        /// Set to true when download progress reaches 100; after that, neither the button nor the
        /// Back key cancels anything.
        /// </summary>
        private bool buttonDisabled = false;

        /// <summary>
        /// These subscriptions are not removed in DestroyView, only in RemoveListenerEvent, so the
        /// owner has to call that separately.
        /// </summary>
        public MCInstallProcessView() : base()
        {
            MCLogger.E("[MCInstallProcessView!] construct");

            EventMediator.On("OnPowerChange", onPowerOff);
            EventMediator.On("OnDeviceChange", onDeviceChange);
            EventMediator.On("OnProcessTerminated", onProcessTerminate);

            // Paired with DestroyView, which sets the flag back to true when the popup goes away.
            MCGlobal.GetInstance().HidePopupFlag = false;
        }

        public void RemoveListenerEvent()
        {
            EventMediator.Remove("OnPowerChange", onPowerOff);
            EventMediator.Remove("OnDeviceChange", onDeviceChange);
            EventMediator.Remove("OnProcessTerminated", onProcessTerminate);
        }

        /// <summary>
        /// If the new Parameter is null, a popupParam kept from an earlier call is reused rather
        /// than cleared.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("RenderView");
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

            // The key handler is attached only after base rendering has succeeded, so an early
            // return leaves Back handling to the default path.
            base.RenderView(viewInfo);

            // deliver KEY BACK
            baseBgLayout.KeyEvent += onKeyPressedEvent;

            MCLogger.E("end");
        }

        protected override void RenderContentView()
        {
            MCLogger.E("RenderContentView()");
            customerLayout = new Layout(LayoutTypes.VerticalBox);
            customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            customerLayout.BackgroundColor = Color.Transparent;
            customerLayout.LayoutParam.Align = Aligns.Center;
            customerLayout.LayoutParam.Padding.Left = 1;
            customerLayout.LayoutParam.Padding.Right = 1;
            customerLayout.LayoutParam.ItemGap = 0;

            progressCircle = new ProgressCircle("C_ProgressCircle_01");
            //进度条取值范围
            progressCircle.CurrentValue = 10;
            //设置大小和位置
            progressCircle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            progressCircle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            progressCircle.PositionUsesPivotPoint = true;
            progressCircle.ParentOrigin = ParentOrigin.Center;
            progressCircle.PivotPoint = PivotPoint.Center;
            progressCircle.Size2D = new Size2D(100, 100);
            customerLayout?.Add(progressCircle);

            //初始弹出来的安装中文案
            installMesg = new TextBox("C_TextBoxSingleLine_01");
            installMesg.Text = TextResources.TextResources.Resources.COM_TV_SID_INSTALLING_DOT;
            installMesg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            installMesg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            installMesg.VerticalAlign = VerticalAlignment.Center;
            installMesg.HorizontalAlign = HorizontalAlignment.Center;
            customerLayout?.Add(installMesg);

            // Reads button 0's text as it stands at this point, so the spoken text reflects
            // whatever label the button has been given by then.
            voiceText = installMesg.Text + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
            MCLogger.I("install apk popup voiceText: " + voiceText);
            MCTts.Play(voiceText, false);
            basePopup.AddToCustom(customerLayout);
            customerLayout?.Show();
            progressCircle?.Show();
            installMesg?.Show();
            progressCircle?.RaiseToTop();
            progressCircle.Update();
            progressCircle.UpdateLayout();
            progressCircle?.Show();

            // The install is confirmed before the handler is registered, and DestroyView
            // unregisters this same handler.
            Installer.Instance.OnInstallConfrimed();
            Installer.Instance.RegisterEventHandler(handleInstallerNotifyEvent);
        }

        protected override void RenderButtonView()
        {
            MCLogger.E("RenderButtonView");
            basePopup.ButtonCount = 1;
            //安装中弹窗，只显示“取消”一个按钮
            basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_CANCEL);
            MCLogger.E("to set focus on popup button");
            basePopup.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// Only button index 0 exists; once buttonDisabled is set, a click only logs a message.
        /// Otherwise navigation back happens before CancelDownload.
        /// </summary>
        protected override void OnPopupButtonClicked(object? sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("");
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                if (e.ButtonIndex == 0)
                {
                    if (!buttonDisabled)
                    {
                        //downloading, it is cancelable
                        MCLogger.E("downloading, exit popup");
                        MCRouter.GetInstance().Back();
                        // 点击后可调用取消，取消下载任务
                        MCLogger.E("cancel downloading");
                        Installer.Instance.CancelDownload();
                    }
                    else
                    {
                        MCLogger.E("installing, can not cancel from WAS");
                    }
                }
            }
        }

        /// <summary>
        /// Every Back key-down is consumed, including while installing when nothing is cancelled.
        /// Other keys and key-up events return false so they propagate.
        /// </summary>
        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            bool retValue = false;
            MCLogger.E("e.KeyPressedName = [" + e.Key.KeyPressedName + "]");
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                MCLogger.E($"buttonDisabled : {buttonDisabled}");
                if (buttonDisabled)
                {
                    MCLogger.E("installing, can not cancel from WAS");
                }
                else
                {
                    MCRouter.GetInstance().Back();
                    //  点击后可调用取消，取消下载任务
                    MCLogger.E("downloading,cancel it");
                    Installer.Instance.CancelDownload();
                }
                retValue = true; // DO NOT deliver BACK
            }
            return retValue;
        }

        /// <summary>
        /// The callback can arrive off the UI thread. An empty task is started, and its
        /// continuation runs on the UI scheduler so widget changes happen there. The try/catch only
        /// covers scheduling and does not cover exceptions thrown inside the continuation.
        /// </summary>
        private void handleInstallerNotifyEvent(AppManager.CallBackEventType type, int progress, int errorcode)
        {
            try
            {
                Task.Factory.StartNew(() =>
                {
                    MCLogger.E("handleInstallerNotifyEvent");
                }).ContinueWith((_) =>
                {
                    lock (progressCircleLock)
                    {
                        MCLogger.E($"type : {type} progress : {progress}");
                        // Rebuilds the circle if it has been cleared, so the progress update below
                        // has a target.
                        if (progressCircle == null)
                        {
                            CreateProgressCircle();
                        }
                        switch (type)
                        {
                            case AppManager.CallBackEventType.DOWNLOADING:
                                // Example: progress 100 sets the value, disables button 0 and sets
                                // buttonDisabled, so later Back presses no longer cancel.
                                if (progress > 10)
                                {
                                    progressCircle.CurrentValue = progress;
                                    progressCircle?.Show();
                                    if (100 == progress)
                                    {
                                        MCLogger.E("download completly, to disable button");
                                        basePopup.DisableButton(0, true);
                                        buttonDisabled = true;
                                    }
                                }
                                break;
                            // Both failure types close the popup first, then show a retry toast
                            // and log an install_failed KPI.
                            case AppManager.CallBackEventType.DOWNLOAD_FAILED:
                            case AppManager.CallBackEventType.INSTALLING_FAILED:
                                MCLogger.E("MCRouter.GetInstance().Back();");
                                MCRouter.GetInstance().Back();
                                MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_NAGSAM_INSTALLATION_FAILED_TRY_AGAIN);
                                MCKpiLogger.SendOfficeViewerKPI("install_failed");
                                break;
                            // On success the popup is closed before the office files are opened,
                            // then an install_success KPI is logged.
                            case AppManager.CallBackEventType.INSTALLING_SUCCESS:
                                MCLogger.E("MCRouter.GetInstance().Back();");
                                MCRouter.GetInstance().Back();
                                Installer.Instance.OpenOfficeFiles();
                                MCKpiLogger.SendOfficeViewerKPI("install_success");
                                break;
                        }
                    }
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch (Exception e)
            {
                MCLogger.E("install notify error: " + e.Message);
            }
        }

        /// <summary>
        /// Builds a replacement circle starting at value 1 and adds it to customerLayout only if
        /// that layout exists; any exception is logged and swallowed.
        /// </summary>
        private void CreateProgressCircle()
        {
            try
            {
                if (progressCircle != null)
                {
                    progressCircle = null;
                }
                MCLogger.E("CreateProgressCircle");
                //新建圆形进度条对象
                progressCircle = new ProgressCircle("C_ProgressCircle_01");

                //进度条取值范围
                progressCircle.CurrentValue = 1;

                //设置大小和位置
                progressCircle.PositionUsesPivotPoint = true;
                progressCircle.ParentOrigin = ParentOrigin.Center;
                progressCircle.PivotPoint = PivotPoint.Center;
                progressCircle.Size2D = new Size2D(100, 100);
                customerLayout?.Add(progressCircle);
                progressCircle?.RaiseToTop();
                progressCircle.Update();
                progressCircle.UpdateLayout();
            }
            catch (Exception e)
            {
                MCLogger.E("error: " + e.Message);
            }
        }

        /// <summary>
        /// Device change and process termination, through onProcessTerminate, both only navigate
        /// back without cancelling the download.
        /// </summary>
        private void onDeviceChange(object o)
        {
            MCLogger.E("Send progress bar onDeviceChange, cancel sending");
            MCLogger.E("MCRouter.GetInstance().Back();");
            MCRouter.GetInstance().Back();
        }

        /// <summary>
        /// Unlike the device-change path, power-off also clears MCGlobal's ApkInstalling flag
        /// before navigating back.
        /// </summary>
        public void onPowerOff(object o)
        {
            MCLogger.E("Send progress bar onPowerOff, cancel sending");
            onHidePopup(null);
        }

        private void onHidePopup(object o)
        {
            MCLogger.E("onHidePopup");
            MCGlobal.GetInstance().ApkInstalling = false;
            MCLogger.E("MCRouter.GetInstance().Back();");
            MCRouter.GetInstance().Back();
        }

        private void onProcessTerminate(object o)
        {
            MCLogger.E("onProcessTerminate ");
            onDeviceChange(o);
        }

        /// <summary>
        /// WaitRefresh is cleared before the Refresh event fires, so a pending refresh is triggered
        /// only once. The viewInfo argument is not forwarded to the base DestroyView.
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
            Installer.Instance.UnregisterEventHandler(handleInstallerNotifyEvent);
            base.DestroyView();
        }

    }
}
