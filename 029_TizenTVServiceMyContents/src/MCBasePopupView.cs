/*
 * Shows a modal popup for the MyContents service and manages its lifetime. RenderView reads a
 * BasePopupPara from the navigation info, dims the screen, raises the popup parent layer and adds
 * a full-screen layout. It then picks a popup component and title by popup type and calls the
 * virtual hooks for buttons, content and focus. Popup button events go to click and focus hooks,
 * and key events route back or restart an inactivity timer whose tick navigates back. A
 * "HidePopup" event registered in the constructor can hide the popup or route back, and
 * DestroyView unregisters it, disposes the components and returns focus to a saved view.
 */
using TextResources;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Settings;

using View = Tizen.NUI.BaseComponents.View;
using Timer = Tizen.NUI.Timer;

namespace Tizen.TV.Service.MyContents
{
    internal class MCBasePopupView : IBaseView
    {
        /// <summary>
        /// Parameter object passed as the navigation Parameter. Its defaults are the basic bottom
        /// popup size and type NONE, and NONE falls to the default branch of RenderBasePopup, so no
        /// popup component gets built.
        /// </summary>
        public class BasePopupPara
        {
            public BasePopupPara()
            {
                Width = MCOSDDefines.POPUP_BASIC_BOTTOM_W;
                Height = MCOSDDefines.POPUP_BASIC_BOTTOM_H;
                Type = MCCommonDefine.PopupType.NONE;
                Model = null;
                LastFocusV = null;
                Param = null;
            }

            public int Width { get; set; }
            public int Height { get; set; }
            public MCCommonDefine.PopupType Type { get; set; }
            public object Model { get; set; }
            /// <summary>
            /// View that DestroyView gives focus back to; when it is null, focus is left where it
            /// is.
            /// </summary>
            public FluxView LastFocusV { get; set; }
            public object Param { get; set; }
        }

        /// <summary>
        /// Set by RenderView; if it stays null, rendering stops before anything is drawn.
        /// </summary>
        protected BasePopupPara para;
        public Layout baseBgLayout = null;
        protected string ViewName = "basePopup";
        private FluxView ParentView = null;
        protected PopupBase basePopup = null;
        protected Timer timer;
        /// <summary>
        /// Makes OnPopupFocusChanged skip speech for the first focus change of this instance only;
        /// later changes are read aloud.
        /// </summary>
        private bool firstEnter = true;

        public MCBasePopupView()
        {
            // use for hide popup
            MCLogger.E("Register hide popup event");
            // Registered once per instance here and removed only in DestroyView, so the handler
            // stays live until the view is destroyed.
            EventMediator.On("HidePopup", onHidePopup);
        }

        private void onHidePopup(object o)
        {
            MCLogger.E("hide popup flag = " + MCGlobal.GetInstance().HidePopupFlag);
            // Acts only when the global flag is set and a popup component was built. A music
            // player error popup is only hidden, so ShowView can bring it back; every other type
            // is closed by routing back.
            if (MCGlobal.GetInstance().HidePopupFlag)
            {
                if (basePopup != null)
                {
                    if (para.Type != MCCommonDefine.PopupType.MusicplayerErrorPopup)
                    {
                        MCLogger.E(" to route back");
                        MCRouter.GetInstance().Back();
                    }
                    else
                    {
                        HideView();
                    }
                }
            }
        }
        public virtual void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("RendView");
            if (viewInfo == null)
            {
                MCLogger.E("viewInfo is null !!!, return");
                return;
            }

            // ParentView and para are replaced only when a Parameter is given, so a later call
            // without one keeps the earlier para. If the Parameter is not a BasePopupPara, the as
            // cast gives null and the check below returns.
            if (viewInfo.navigateViewInfo.Parameter != null)
            {
                ParentView = viewInfo.navigateViewInfo.ParentView;
                para = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
            }

            if (para == null)
            {
                MCLogger.E("RendView para is null !!!, return");
                return;
            }
            MCLogger.E("para:" + para.ToString() 
                       + ",width: " + para.Width 
                       + ",height:" + para.Height );

            // Dim first, then raise the popup layer, then build the host layout and popup into it;
            // SetFocusRule runs last so subclass focus rules can refer to components that now
            // exist.
            MCDimView.Instance.RenderDim(MCCommonDefine.DimType.eDimPopup);
            MCLayoutControl.GetPopupParent().RaiseToTop();
            RenderbaseBgLayout();
            RenderBasePopup();
            SetFocusRule();
        }

        private void RenderbaseBgLayout()
        {
            MCLogger.E("RenderbaseBgLayout");
            // Fills the popup parent and stays transparent so the dim shows around the popup.
            baseBgLayout = new Layout(LayoutTypes.LayoutRelativeHorizontal)
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent
                },
                BackgroundColor = Color.Transparent
            };
            baseBgLayout.LayoutParam.Align = Aligns.TopCenter;
            MCLayoutControl.GetPopupParent().Add(baseBgLayout);
        }

        private void RenderBasePopup()
        {
            MCLogger.Log($"para.Type : {para.Type}");
            // Each type picks a component style and, for most, a background colour chip. For the
            // basic bottom types the custom area is the full height minus the title and button
            // strip; for example, a Height of 500 with a strip of 120 gives a CustomHeight of 380.
            switch (para.Type)
            {
                case MCCommonDefine.PopupType.SendProgressPopup:
                case MCCommonDefine.PopupType.DeleteProgressPopup:
                case MCCommonDefine.PopupType.InfoPopup:
                case MCCommonDefine.PopupType.DmrInforPopup:
                case MCCommonDefine.PopupType.InstallProcess:
                    {
                        basePopup = new PopupBottom("P_PopupBasicBottom_01");
                        basePopup.ThemeCustomAreaColorChip = "CC_BG200";
                        basePopup.CustomHeight = para.Height - MCOSDDefines.POPUP_TITLE_BTN_DEFAULT_HEIGHT;
                        MCLogger.Log($"CustomHeight : {basePopup.CustomHeight}");
                    }
                    break;
                case MCCommonDefine.PopupType.SelectContentTypePopup:
                    {
                        basePopup = new PopupRight("P_PopupBasicRight_01");
                        basePopup.ThemeCustomAreaColorChip = "CC_BG210";
                    }
                    break;
                case MCCommonDefine.PopupType.SendToUSBDevicePopup:
                    {
                        basePopup = new PopupRight("P_PopupLargeRight_01");
                        basePopup.ThemeCustomAreaColorChip = "CC_BG210";
                    }
                    break;
                case MCCommonDefine.PopupType.SendProgressArtModePopup:
                case MCCommonDefine.PopupType.MusicplayerErrorPopup:
                case MCCommonDefine.PopupType.InstallApkPopup:
                    {
                        basePopup = new PopupBottom("P_PopupSmallBottom_01");
                    }
                    break;
                // Unlisted types return here, leaving basePopup null and skipping the title,
                // button and content steps, though RenderView still calls SetFocusRule afterwards.
                default:
                    MCLogger.Log("null popup type, return");
                    return;
            }
            // The full Width and Height set the unit size; the button handler attached here is
            // detached in DestroyView before disposal.
            basePopup.UnitSize = new UnitSize(para.Width, para.Height);
            basePopup.Name = ViewName;
            basePopup.ButtonEvent += PopupButtonEventHandler;
            baseBgLayout.Add(basePopup);

            // The title is set before the subclass button and content hooks run.
            RenderTitleView();
            RenderButtonView();
            RenderContentView();
        }

        #region VIRTUAL FUNCTION

        /// <summary>
        /// Types with no case here, such as the small bottom popups, get no title from this method.
        /// </summary>
        private void RenderTitleView()
        {
            MCLogger.Log("");
            switch (para.Type)
            {
                case MCCommonDefine.PopupType.InfoPopup:
                case MCCommonDefine.PopupType.DmrInforPopup:
                    basePopup.TitleText = Resources.COM_TEXT_INFORMATION_P;
                    break;
                case MCCommonDefine.PopupType.SendProgressPopup:
                    basePopup.TitleText = Resources.TV_SID_SEND_TO_USB_DRIVE;
                    break;
                case MCCommonDefine.PopupType.DeleteProgressPopup:
                    basePopup.TitleText = Resources.COM_SID_DELETE;
                    break;
                case MCCommonDefine.PopupType.SelectContentTypePopup:
                    basePopup.TitleText = Resources.COM_BDP_SID_TOOL_CDDA_PLAY_SELECTED_TEXT;
                    break;
                case MCCommonDefine.PopupType.SendToUSBDevicePopup:
                    basePopup.TitleText = Resources.TV_SID_SEND_TO_USB_DRIVE;
                    break;
            }
        }

        /// <summary>
        /// Works only when basePopup is a PopupToastBase; otherwise the as cast gives null and the
        /// assignment throws.
        /// </summary>
        protected virtual void RenderMsgView(string text)
        {
            MCLogger.Log("");
            (basePopup as PopupToastBase).MessageText = text;
        }

        protected virtual void RenderContentView()
        {
            MCLogger.Log("");
            // sub classes should overrides this method.
            // default do nothing here.
        }

        protected virtual void RenderButtonView()
        {
            MCLogger.Log("");
        }

        protected virtual void SetFocusRule()
        {
            MCLogger.Log("");
        }

        #endregion

        #region IBaseView

        public void ResumeView(ViewInfo viewInfo = null)
        {
            MCLogger.Log("ResumeView");
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
            MCLogger.Log("PauseView");
        }

        /// <summary>
        /// Stops the timer and lowers the popup layer but keeps the components and the dim, so
        /// ShowView can restore the same popup.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.Log(" HideView");
            StopTimer();
            MCLayoutControl.GetPopupParent().LowerToBottom();
            if (baseBgLayout != null)
            {
                baseBgLayout.Hide();
            }
        }

        /// <summary>
        /// Does nothing before RenderView has built the layout or after DestroyView has cleared it.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ShowView");
            if (baseBgLayout != null)
            {
                MCLogger.E("popup exist, to show it");
                baseBgLayout.Show();
                MCLayoutControl.GetPopupParent().RaiseToTop();
                MCCommonFunction.UpdateLayout(MCLayoutControl.GetPopupParent());
            }
        }

        /// <summary>
        /// Order matters: the event is unregistered and the dim removed, the timer stopped, the
        /// button handler detached before the popup is disposed, and both fields nulled so ShowView
        /// and HideView skip them. Focus is restored last, once the popup is gone.
        /// </summary>
        public virtual void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.Log("");
            EventMediator.Remove("HidePopup", onHidePopup);
            MCLogger.Log(" destroy dim");
            MCDimView.Instance.DestroyDim();
            StopTimer();
            if (basePopup != null)
            {
                basePopup.ButtonEvent -= PopupButtonEventHandler;
            }
            MCUtility.GetInstance().ComponentDispose(basePopup);
            basePopup = null;
            MCUtility.GetInstance().ComponentDispose(baseBgLayout);
            baseBgLayout = null;
            if (para != null && para.LastFocusV != null)
            {
                MCLogger.Log(" para.LastFocusV :" + para.LastFocusV);
                SAFFocusMgr.GetInstance().SetFocus(para.LastFocusV);
            }
            else
            {
                MCLogger.Log("null param");
            }
        }
        #endregion

        #region BASE POPUP TIMER

        /// <summary>
        /// The default of 60000 ms is 60 seconds. Stopping first keeps at most one timer alive, so
        /// each call restarts the full interval.
        /// </summary>
        public void StartTimer(uint millisecond = 60000u)
        {
            StopTimer();
            MCLogger.E("CreateTimer! ");
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        /// <summary>
        /// Safe to call repeatedly; it only acts while a timer exists and clears the field
        /// afterwards.
        /// </summary>
        public void StopTimer()
        {
            MCLogger.E("StopTimer! ");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Returning false stops the NUI timer after this tick. The art mode send popup routes back
        /// a second time to also leave the screen beneath it.
        /// </summary>
        protected virtual bool TimerTick(object source, global::System.EventArgs e)
        {
            MCLogger.E("TimerTick");
            //exit popup
            MCRouter.GetInstance().Back();
            if (para != null
                && para.Type == MCCommonDefine.PopupType.SendProgressArtModePopup)
            {
                //exit sent to art popup
                MCLogger.E("exit send to art edit");
                MCRouter.GetInstance().Back();
            }
            return false;
        }

        #endregion

        #region KEY EVENT

        public bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            MCLogger.E("KeyEventHandler " + e.Key.KeyPressedName
                       + " [KeyState] : " + e.Key.State
                       + " [KeyTime] : " + e.Key.Time);
            // On key down, Back routes back and is consumed, while Left calls the subclass hook
            // and still returns false. On key up, any key other than Back restarts the 60 second
            // timer and is consumed.
            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    {
                        if (e.Key.KeyPressedName.Equals("XF86Back"))
                        {
                            MCRouter.GetInstance().Back();
                            return true;
                        }
                        else if (e.Key.KeyPressedName.Equals("Left"))
                        {
                            OnFocusCustomerComponent(source, e);
                        }
                        break;
                    }
                case Key.StateType.Up:
                    {
                        //restart timer
                        if (e.Key.KeyPressedName != "XF86Back")
                        {
                            StartTimer();
                            return true;
                        }
                        break;
                    }
            }

            return false;
        }

        #endregion

        #region POPUP EVENT

        /// <summary>
        /// Only clicks and focus changes are forwarded; other event types are ignored.
        /// </summary>
        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.Log("e.EventType:" + e.EventType);
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                OnPopupButtonClicked(sender, e);
            }
            else if (e.EventType == PopupBase.EventTypes.FocusChanged)
            {
                OnPopupFocusChanged(sender, e);
            }
        }

        #endregion

        #region VIRTUAL FOCUS

        protected virtual void OnFocusCustomerComponent(object sender, View.KeyEventArgs args)
        {
            MCLogger.Log("");
        }

        /// <summary>
        /// Subclasses override this to act on the pressed button, identified by ButtonIndex.
        /// </summary>
        protected virtual void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs args)
        {
            MCLogger.Log($"ButtonIndex: {args.ButtonIndex}");
            // sub classes should overrides this method.
            // handle button click event.
        }

        protected virtual void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            MCLogger.Log($"ButtonIndex = [{args.ButtonIndex}]");
            if (firstEnter)
            {
                firstEnter = false;
            }
            else
            {
                // The spoken text is the focused button's label followed by the localized word for
                // button, for example "Cancel Button".
                string voiceText = $"{basePopup.GetButtonText(args.ButtonIndex)} {Resources.TV_SID_BUTTON}";
                MCLogger.E($" voiceText = [{voiceText}]");
                MCTts.Play(voiceText,false);
            }
        }

        #endregion

    }
}
