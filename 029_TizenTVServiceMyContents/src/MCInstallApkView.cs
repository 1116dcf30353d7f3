/*
 * Shows a popup that installs the APK file given in the navigation parameter, with a spinner, an
 * "installing" message and a single Close button. The constructor subscribes to hide, power,
 * device and process-termination events. RenderView checks the parameter chain, renders the base
 * popup, attaches a Back-key handler, shows the spinner and starts the install. Every exit (Close
 * button, Back key or one of the events) calls MCRouter Back. DestroyView detaches handlers,
 * disposes the components and updates the shared MCGlobal flags.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;


namespace Tizen.TV.Service.MyContents
{
    internal class MCInstallApkView : MCBasePopupView
    {
        /// <summary>
        /// Set from the navigation parameter in RenderView and left null when the parameter is not
        /// a BasePopupPara, which makes RenderView stop early.
        /// </summary>
        private MCBasePopupView.BasePopupPara popupParam = null;
        /// <summary>
        /// Makes the spoken summary play only on the first RenderContentView call of this instance.
        /// </summary>
        private bool firstEnter = true;
        /// <summary>
        /// Set by onProcessTerminate so that DestroyView skips reloading the device list.
        /// </summary>
        private bool termianteProcess = false;
        private Layout customerLayout = null;
        private string titleText;
        private string guidanceTxt1;

        protected Loading installLoading = null;

        private MCContentBaseModel itemBase = null;
        private MCContentModel itemData = null;
        private string voiceText = null;
        /// <summary>
        /// Read from itemData.FilePath in RenderView and passed unchanged to InstallApk.
        /// </summary>
        private string filePath = "";
        private Layout centerLayout = null;
        private Layout leftLayout = null;
        private Layout rightLayout = null;
        private TextBox installMesg = null;

        public MCInstallApkView()
        {
            MCLogger.E("[MCInstallApkView!] construct");
            // Each handler subscribed here is removed again in RemoveListenerEvent, which
            // DestroyView calls.
            EventMediator.On("HidePopup", onHidePopup);
            EventMediator.On("OnPowerChange", onPowerOff);
            EventMediator.On("OnDeviceChange", onDeviceChange);
            EventMediator.On("OnProcessTerminated", onProcessTerminate);
            titleText            = TextResources.TextResources.Resources.COM_MAPP_SID_INSTALLATION;
            guidanceTxt1         = TextResources.TextResources.Resources.COM_SID_INSTALLING;
            // Stays false while the popup is alive; DestroyView sets it back to true.
            MCGlobal.GetInstance().HidePopupFlag = false;
        }


        public void RemoveListenerEvent()
        {
            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("OnPowerChange", onPowerOff);
            EventMediator.Remove("OnDeviceChange", onDeviceChange);
            EventMediator.Remove("OnProcessTerminated", onProcessTerminate);
        }

        /// <summary>
        /// Walks the chain viewInfo, Parameter, BasePopupPara, Param, MCContentBaseModel, ItemData.
        /// Any null or wrong-typed link logs and returns before the base render, so no popup is
        /// built and no install starts.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            if(viewInfo == null)
            {
                MCLogger.E("view infor is null, return");
                return;
            }

            // If Parameter is null, popupParam keeps its earlier value, which is null on a first
            // call, so the next check returns.
            if(viewInfo.navigateViewInfo.Parameter != null)
            {
                popupParam = viewInfo.navigateViewInfo.Parameter as MCBasePopupView.BasePopupPara;
            }

            if(popupParam == null)
            {
                MCLogger.E("null popup param, return");
                return;
            }

            if(popupParam.Param == null)
            {
                MCLogger.E("null base param, return");
                return;
            }

            itemBase = popupParam.Param as MCContentBaseModel;
            if(itemBase == null)
            {
                MCLogger.E("null itemBase, return");
                return;
            }

            itemData = itemBase.ItemData;
            if(itemData == null)
            {
                MCLogger.E("null data, return");
                return;
            }

            filePath = itemData.FilePath;
            MCLogger.E("... filePath = [" + filePath + "]");

            base.RenderView(viewInfo);

            // Attached only after the base render; DestroyView detaches it when baseBgLayout is
            // not null.
            baseBgLayout.KeyEvent += onKeyPressedEvent;

            // Called with clearFocus false, so the current focus is kept; it creates the spinner
            // itself if it does not exist yet.
            showLoading();

            // The install starts only after the popup is shown. Nothing in this class stops it
            // later: Close and Back only navigate away.
            MCUtility.GetInstance().InstallApk(filePath);
        }

        /// <summary>
        /// Builds a layout that fills the popup and holds a 45-unit-wide center row. The row has a
        /// 15-unit left area for the spinner and a 30-unit right area for the message, and 15 + 30
        /// = 45 fills it exactly.
        /// </summary>
        protected override void RenderContentView()
        {
            MCLogger.E("RenderContentView");
            //full background layout
            customerLayout = new Layout(LayoutTypes.FlexLayout);
            customerLayout.Name                              = "InstallBgLayout";
            customerLayout.LayoutParam.WidthResizePolicy     = ResizePolicyTypes.FillToParent;
            customerLayout.LayoutParam.HeightResizePolicy    = ResizePolicyTypes.FillToParent;
            customerLayout.BackgroundColor                   = Color.Transparent;
            customerLayout.LayoutParam.Align                 = Aligns.MiddleCenter;
            customerLayout.LayoutParam.Padding.Left          = 1;
            customerLayout.LayoutParam.Padding.Right         = 1;
            customerLayout.LayoutParam.ItemGap = 0;

            //center layout holding loading and message
            centerLayout = new Layout(LayoutTypes.FlexLayout);
            centerLayout.Name                               = "centerLayout";
            centerLayout.BackgroundColor                    = Color.Transparent;
            centerLayout.LayoutParam.Align                  = Aligns.MiddleCenter;
            centerLayout.LayoutParam.ItemGap = 0;
            centerLayout.UnitSizeWidth                      = 45;
            // Kept 10 units shorter than the custom popup height constant so the row fits inside
            // it.
            centerLayout.UnitSizeHeight                     = MCOSDDefines.POPUP_INSTALL_APK_CUSTOM_HEIGHT - 10;
            customerLayout.Add(centerLayout);

            leftLayout = new Layout(LayoutTypes.FlexLayout);
            leftLayout.Name                                  = "leftArea";
            leftLayout.UnitSizeWidth                         = 15;
            leftLayout.LayoutParam.HeightResizePolicy        = ResizePolicyTypes.FillToParent;
            leftLayout.LayoutParam.Align                     = Aligns.MiddleCenter;
            centerLayout.Add(leftLayout);

            MCLogger.I("eftLayout.UnitSizeWidth: " + leftLayout.UnitSizeWidth);
            MCLogger.I("customerLayout.UnitSizeWidth: " + customerLayout.UnitSizeWidth);
            MCLogger.I("customerLayout.UnitSizeHeight: " + customerLayout.UnitSizeHeight);

            rightLayout = new Layout(LayoutTypes.FlexLayout);
            rightLayout.Name                                  = "rightArea";
            rightLayout.UnitSizeWidth                         = 30;
            rightLayout.LayoutParam.HeightResizePolicy        = ResizePolicyTypes.FillToParent;
            rightLayout.LayoutParam.Align                     = Aligns.MiddleLeft;
            centerLayout.Add(rightLayout);

            MCLogger.I("rightLayout.UnitSizeWidth: " + rightLayout.UnitSizeWidth);

            createLoading();

            installMesg = new TextBox("C_TextBoxSingleLine_01");
            installMesg.Text = TextResources.TextResources.Resources.COM_TV_SID_INSTALLING_DOT;
            installMesg.LayoutParam.WidthResizePolicy    = ResizePolicyTypes.FillToParent;
            installMesg.LayoutParam.HeightResizePolicy   = ResizePolicyTypes.FillToParent;
            installMesg.VerticalAlign                    = VerticalAlignment.Center;
            installMesg.HorizontalAlign                  = HorizontalAlignment.Center;
            rightLayout.Add(installMesg);

            // The spoken text joins the title, the message, the text of button 0 and the word for
            // button, separated by commas. It is built once and played without interruption.
            if(firstEnter)
            {
                firstEnter = false;
                voiceText = titleText + ", " + installMesg.Text + ", " + basePopup.GetButtonText(0) + ", " + TextResources.TextResources.Resources.TV_SID_BUTTON;
                MCLogger.I("install apk popup voiceText: " + voiceText);
                MCTts.Play(voiceText, false);
            }
            // The finished tree is handed to the popup's custom area only after all children are
            // added.
            basePopup.AddToCustom(customerLayout);
        }

        /// <summary>
        /// Sets one button at index 0, which is the only index OnPopupButtonClicked handles; focus
        /// goes to it.
        /// </summary>
        protected override void RenderButtonView()
        {
            MCLogger.E("");

            //close button
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, TextResources.TextResources.Resources.COM_SID_CLOSE);

            MCLogger.E("to set focus on popup button");
            //set fucus
            basePopup.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// Only a Click on button 0 acts, and it only navigates back, so the install keeps running.
        /// Every other event type is ignored.
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E("OnPopupButtonClicked");
            switch (e.EventType)
            {
                case PopupBase.EventTypes.Click:
                    //Close
                    if (e.ButtonIndex == 0)
                    {
                        MCLogger.E("exit popup, install in background");
                        MCRouter.GetInstance().Back();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Consumes only the key-down of XF86Back by returning true. Other keys and key-up states
        /// return false, so they pass on to other handlers.
        /// </summary>
        private bool onKeyPressedEvent(Object source, View.KeyEventArgs e)
        {
            bool ret = false;
            MCLogger.E("e.KeyPressedName = [" + e.Key.KeyPressedName + "]");
            if(Key.StateType.Down == e.Key.State && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                MCLogger.E("exit install popup");
                MCRouter.GetInstance().Back();
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// The 15 by 15 spinner matches the 15-unit width of the left area it is added to.
        /// </summary>
        private void createLoading()
        {
            MCLogger.E("createLoading");
            installLoading = new Loading("C_Loading_01");
            installLoading.UnitSize             = new UnitSize(15, 15);
            leftLayout.Add(installLoading);
        }

        /// <summary>
        /// Show the Installation Loading.
        /// </summary>
        /// <param name="clearFocus">if <c>true</c>, the current focus is cleared before the loading is shown.</param>
        public void showLoading(bool clearFocus = false)
        {
            MCLogger.E($" clearFocus = [{clearFocus}]");
            try
            {
                if (clearFocus)
                {
                    MCLogger.E("clear focus when show loading");
                    SAFFocusMgr.GetInstance().ClearFocus();
                }
                // The spinner is normally created in RenderContentView; this covers a call before
                // that or after it was lost.
                if (null == installLoading)
                {
                    createLoading();
                }
                installLoading.Show();
                installLoading.RaiseToTop();
                // Errors are caught and logged, so a failure here does not stop RenderView from
                // starting the install.
                MCCommonFunction.UpdateLayout(centerLayout);
            }
            catch (Exception ex)
            {
                MCLogger.E(" error: [" + ex.Message + "]");
            }
            MCLogger.E("showLoading end");
        }

        private void onDeviceChange(Object o)
        {
            MCLogger.E("Send progress bar onDeviceChange, cancel sending");
            MCRouter.GetInstance().Back();

        }

        /// <summary>
        /// A power change is handled exactly like a hide request.
        /// </summary>
        public void onPowerOff(Object o)
        {
            MCLogger.E("Send progress bar onPowerOff, cancel sending");
            onHidePopup(null);
        }

        /// <summary>
        /// Clears ApkInstalling before going back, unlike the device-change path, which leaves that
        /// flag as it is.
        /// </summary>
        private void onHidePopup(Object o)
        {
            MCLogger.E("onHidePopup");
            MCGlobal.GetInstance().ApkInstalling = false;
            MCRouter.GetInstance().Back();
        }

        /// <summary>
        /// Restores HidePopupFlag and fires any pending refresh. It then disposes the components,
        /// removes the event handlers and reloads the device list unless the process was
        /// terminated.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            MCGlobal.GetInstance().HidePopupFlag = true;
            // A waiting refresh is fired once here, and its flag is cleared so a later popup does
            // not fire it again.
            if(MCGlobal.GetInstance().WaitRefresh == true)
            {
                MCGlobal.GetInstance().WaitRefresh = false;
                EventMediator.Trigger("Refresh", null);
            }
            if(baseBgLayout != null)
            {
                baseBgLayout.KeyEvent -= onKeyPressedEvent;
            }
            //destory loading
            MCUtility.GetInstance().ComponentDispose(installLoading);
            // Disposal runs from the innermost components out to the outer layout.
            MCUtility.GetInstance().ComponentDispose(installMesg);
            MCUtility.GetInstance().ComponentDispose(leftLayout);
            MCUtility.GetInstance().ComponentDispose(rightLayout);
            MCUtility.GetInstance().ComponentDispose(centerLayout);
            MCUtility.GetInstance().ComponentDispose(customerLayout);
            RemoveListenerEvent();
            MCLogger.E("after send, repeat get device list, for update device list memory");
            // Skipped after OnProcessTerminated, which set termianteProcess before triggering the
            // back navigation.
            if(!termianteProcess)
            {
                MCDeviceProvider.GetInstance().GetAllDevice();
            }
            base.DestroyView();
        }

        /// <summary>
        /// Records the termination first, so the DestroyView run that follows the back navigation
        /// sees the flag.
        /// </summary>
        private void onProcessTerminate(Object o)
        {
            MCLogger.E("onProcessTerminate ");
            termianteProcess = true;
            onDeviceChange(o);
        }
    }
}
