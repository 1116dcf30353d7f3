/*
 * Shows a music-player error popup with a message and a row of buttons, and decides what playback
 * does next when the user answers or does nothing. The constructor subscribes to the ShowPopup and
 * HidePopup events, and DestroyView removes those subscriptions. RenderView reads a JSON
 * navigation parameter with "msgContent" and "showskip" and hands over to the base class. It then
 * speaks the message, hooks the key handler and starts a one-minute timer. The check skipflag &&
 * !IsDMRMusicPlayerExist is repeated in the button layout, the Back key handler and the click
 * handler, so button indexes mean the same thing in all three.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.Binding;
using System;
using System.Text.Json.Nodes;
using Tizen.TV.Service.MyContents;
using Tizen.Network.Connection;
using Tizen.Applications;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Error popup for the music player, built on MCBasePopupView, whose overrides fill in the
    /// message, buttons, focus and timeout.
    /// </summary>
    class MPErrorPopupView : MCBasePopupView
    {
        /// <summary>
        /// Starts true and is replaced only when the parameter has a "showskip" entry, so a missing
        /// entry gives the Skip layout.
        /// </summary>
        bool skipflag = true;

        /// <summary>
        /// Kept from the last RenderView call, so a later render without a parameter reuses the
        /// earlier one.
        /// </summary>
        MCBasePopupView.BasePopupPara popupParam = null;
        JsonObject param = null;
        /// <summary>
        /// Filled in RenderContentView; it stays empty, or keeps an earlier value, when no
        /// "msgContent" is supplied.
        /// </summary>
        string msgContent = "";
        string voiceText = "";
        public MPErrorPopupView() : base()
        {
            this.ViewName = "MPErrorPopupView";
            MCLogger.E(" construct");

            // These handlers stay registered with EventMediator until DestroyView removes them.
            EventMediator.On("ShowPopup", ShowPopup);
            EventMediator.On("HidePopup", HidePopup);

        }

        public override void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.D("... musicplayer error popup !");
            // Nothing is built and no timer starts unless a DMR music player exists or the player
            // status machine reports InitPlayerError.
            if (!MCAppStatus.GetInstance().IsDMRMusicPlayerExist && !(MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError))
                return;

            if (viewInfo != null)
            {
                MCLogger.E(" RenderView viewInfo is not null");
                if (viewInfo.navigateViewInfo.Parameter != null)
                {
                    // The "as" cast yields null if the parameter is of another type, and then
                    // param is not updated below.
                    popupParam = viewInfo.navigateViewInfo.Parameter as MCBasePopupView.BasePopupPara;
                }

                if (popupParam != null && popupParam.Param != null)
                {
                    param = popupParam.Param as JsonObject;
                }
                // The base render runs only after param is set, because RenderContentView and
                // RenderButtonView read param and skipflag.
                base.RenderView(viewInfo);
            }
            else
            {
                MCLogger.E(" RenderView viewInfo is null, return");
                return;
            }

            // The remaining steps need the popup and background layout created by the base render.
            if (null == basePopup)
            {
                MCLogger.E(" basepopup is null, return");
                return;
            }
            //tts voices
            voiceText = msgContent + "," + basePopup?.GetButtonText(0) + "," + TextResources.Resources.TV_SID_BUTTON;

            // The spoken text is the message, then the first button's label, then the button word,
            // joined by commas. That label is Skip in the three-button layout and Stop in the
            // two-button one.
            MCLogger.E(" RenderView voiceText: " + voiceText);
            MCTts.Play(voiceText, false);

            if (baseBgLayout != null)
            {
                // The key handler is attached only after a successful render. Both DestroyView
                // methods detach it.
                baseBgLayout.KeyEvent += onKeyPressedEvent;
            }
            else
            {
                MCLogger.E(" baseBgLayout is null, return");
                return;
            }
               
            // The popup closes itself after 60000 ms (one minute) unless a key press restarts the
            // timer.
            StartTimer(60000);
        }

        void ShowView(object o)
        {
            MCLogger.E(" ShowPopup");

            base.ShowView();
        }

        /// <summary>
        /// Removes the same subscriptions and key handler as the public DestroyView, but does not
        /// clear the popup-shown flag in MPMusicPlayerUtility.
        /// </summary>
        void DestroyView(object o)
        {
            MCLogger.E(" destory error popup");
            EventMediator.Remove("ShowPopup", ShowPopup);
            EventMediator.Remove("HidePopup", HidePopup);
            
            if (baseBgLayout != null)
            {
                baseBgLayout.KeyEvent -= onKeyPressedEvent;
            }
            base.DestroyView();
        }
        void ShowPopup(object o)
        {
            MCLogger.E(" ShowPopup");
            base.ShowView();
        }

        void HidePopup(object o)
        {
            MCLogger.E("HidePopup");
            HideView();
        }        

        /// <summary>
        /// Returns true to consume the key. Back on key down and any other key on key up are
        /// consumed, and everything else returns false.
        /// </summary>
        bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {


            MCLogger.E(" key state = " + e.Key.State.ToString());
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E($"e.KeyPressedName = [{e.Key.KeyPressedName}], skipflag = [{skipflag}]");

                if (e.Key.KeyPressedName == "XF86Back")
                {
                    // With the Skip layout, Back closes the popup and asks for the next track with
                    // false. The Skip button sends true for the same event.
                    if (skipflag && !MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
                    {
                        MCLogger.E("skip flag is true, to exit popupview");
                        MCRouter.GetInstance().Back();
                        EventMediator.Trigger("EventTypePlayNextMusic", false);
                    }
                    else
                    {
                        // In the other layout, Back acts like Stop: it sends RETURN_KEY to the
                        // status machine and then ends DMR playback or exits the music player.
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                        if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
                        {
                            EventMediator.Trigger("DmrPlayerFiledone", "2");
                        }
                        else
                        {
                            MCLogger.E(" network not stable exit musicplayer!");
                            EventMediator.Trigger("ExitMusicplayer");
                        }
                    }
                    return true;
                }
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                // Releasing any key other than Back restarts the one-minute timeout, so the popup
                // stays while the user moves between buttons.
                if (e.Key.KeyPressedName != "XF86Back")
                {
                    //reset the timer
                    StartTimer(60000);
                    return true;
                }
            }          
            MCLogger.E("End");
            return false;
        }

        /// <summary>
        /// On timeout, the base tick runs first. DMR playback is then ended with the same "2" code
        /// as Stop; otherwise the next track is requested with false.
        /// </summary>
        protected override bool TimerTick(object source, EventArgs e)
        {
            MCLogger.E("Error popup TimerTick");
            base.TimerTick(null,null);
            if(MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
            {
                MCLogger.E("dmr exist, update status first");
                MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                EventMediator.Trigger("DmrPlayerFiledone", "2");
            }
            else{
                MCLogger.E("It is time to exit popup, and check if play next music");
                EventMediator.Trigger("EventTypePlayNextMusic", false);
            }
            
            return true;
        }

        protected override void SetFocusRule()
        {
            MCLogger.E(" SetFocusRule");
            // Index 0 is Skip in the three-button layout and Stop in the two-button layout.
            basePopup.FocusedButtonIndex = 0;
        }

        protected override void RenderContentView()
        {
            MCLogger.E(" ");

            // Without a parameter or message entry, msgContent and skipflag keep their current
            // values.
            if (param != null && param["msgContent"] != null)
            {

                msgContent = param["msgContent"].ToString();
                MCLogger.E(" msgContent = [" + msgContent + "]");
                if(msgContent.Equals(TextResources.Resources.TV_SID_UNABLE_TO_PLAY_THIS_TRACK))
                {
                    
                }

                if (param["showskip"] != null)
                {
                    // The explicit cast from JsonNode throws if "showskip" is not a JSON boolean.
                    skipflag = (bool)param["showskip"];
                }

                MCLogger.E(" skipflag = " + skipflag.ToString());
            }
            basePopup.MessageText = msgContent;
            MCLogger.E(" end");

        }

        protected override void RenderButtonView()
        {
            MCLogger.E(" RenderButtonView");
            // With the Skip layout, the buttons are Skip, Stop, Details (indexes 0–2). Otherwise
            // they are Stop, Details (0–1). OnPopupButtonClicked depends on this order.
            if (skipflag && !MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
            {
                basePopup.ButtonCount = 3;
                basePopup.SetButtonText(0, TextResources.Resources.COM_SID_SKIP);                
                basePopup.SetButtonText(1, TextResources.Resources.COM_SID_STOP);
                basePopup.SetButtonText(2, TextResources.Resources.SID_DETAILS_KR_VIEW);
            }
            else
            {
                MCLogger.E(" ..... two buttons in music error popup");
                basePopup.ButtonCount = 2;
                basePopup.SetButtonText(0, TextResources.Resources.COM_SID_STOP);
                basePopup.SetButtonText(1, TextResources.Resources.SID_DETAILS_KR_VIEW);
            }
            // Focus goes to the popup so its buttons receive key navigation at once.
            FocusManager.Instance.SetCurrentFocusView(basePopup);
        }


        void LaunchLiteWebApp()
        {
            MCLogger.E("deepLinkEmanual");
            try
            {
                // Builds a launch request for the web app service. Extra data is added only when
                // ExtraData is non-null.
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "org.tizen.litewebappservice";
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("WIDGET_ID_SRC", "com.quavilor.tv.mycontents");
                    appControl.ExtraData.Add("EVENT_TYPE", "4201");
                    appControl.ExtraData.Add("DATA", "&menuitem=read_before_playing");
                }
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                MCLogger.E("exceptin:" + e);
            }
        }

        /// <summary>
        /// Index meaning depends on the same layout test used in RenderButtonView, so the test here
        /// must stay identical to it.
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            MCLogger.E(" e.EventType = " + e.EventType.ToString());
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {

                // Three-button layout: 0 Skip, 1 Stop, 2 Details.
                if (skipflag && !MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
                {
                    MCLogger.E(" skipflag is true");
                    if (e.ButtonIndex == 0)
                    {
                        MCLogger.E(" button 0 clicked");
                        MCRouter.GetInstance().Back();
                        if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
                        {
                            EventMediator.Trigger("DmrPlayerFiledone", "2");
                        }
                        else
                        {
                            // Skip requests the next track with true, unlike the Back key and the
                            // timeout, which pass false.
                            EventMediator.Trigger("EventTypePlayNextMusic", true);
                        }
                    }
                    else if (e.ButtonIndex == 1)
                    {
                        MCLogger.E(" button 1 clicked");
                        // Stop closes the popup, resets the status machine, then exits whichever
                        // player owns playback.
                        MCRouter.GetInstance().Back();
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                        if (MCAppStatus.GetInstance().IsMusicPlayerAppExist)
                        {
                            MCLogger.E(" to exit MusicPlayerApp!");
                            EventMediator.Trigger("ExitMusicplayer");
                        }
                        else if (MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
                        {
                            MCLogger.E("...... to exit search MusicPlayerApp!");
                            EventMediator.Trigger("ExitMycontentsProcess");
                        }
                        else
                        {
                            // When neither player app exists, Back is called a second time,
                            // leaving the screen under the popup as well.
                            MCRouter.GetInstance().Back();
                        }
                    }
                    else if (e.ButtonIndex == 2)
                    {
                        MCLogger.E(" skip true, button 2 clicked");
                        // The help app is launched before the popup is closed.
                        LaunchLiteWebApp();
                        MCRouter.GetInstance().Back();
                    }
                }
                else
                {


                    // Two-button layout: 0 Stop, 1 Details.
                    if (e.ButtonIndex == 0)
                    {
                        MCLogger.E(" skip false, button 0 is clicked");
                        MCRouter.GetInstance().Back();
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
                        if (MCAppStatus.GetInstance().IsMusicPlayerAppExist)
                        {
                            MCLogger.E(" MusicPlayerApp Exit process !");
                            EventMediator.Trigger("ExitMusicplayer");
                        }
                        else if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
                        {
                            EventMediator.Trigger("DmrPlayerFiledone", "2");
                        }
                        else
                        {
                            MCRouter.GetInstance().Back();
                        }
                    }
                    else if (e.ButtonIndex == 1)
                    {
                        MCLogger.E(" skip false, button 1 is clicked");
                        LaunchLiteWebApp();
                        MCRouter.GetInstance().Back();
                    }
                }


            }

        }

        /// <summary>
        /// Unsubscribes from events and detaches the key handler before the base teardown, so no
        /// handler runs on a destroyed popup.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E(" DestroyView current status = " + MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus().ToString());
            EventMediator.Remove("ShowPopup", ShowPopup);
            EventMediator.Remove("HidePopup", HidePopup);
            if (baseBgLayout != null)
            {
                baseBgLayout.KeyEvent -= onKeyPressedEvent;
            }
            // Clears the shared popup-shown flag so that another music-player popup can be shown
            // later.
            if (MPMusicPlayerUtility.Instance.GetPopupShow())
            {
                MPMusicPlayerUtility.Instance.SetPopupShow(false);
            }
            base.DestroyView();
            MCLogger.E(" DestroyView end");
        }
    }
}
