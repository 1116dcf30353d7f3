using System;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Maps voice-assistant action IDs to player commands. Each handler forwards the command
    /// through EventMediator and then completes the request with a JSON reply keyed by
    /// ActionHandlerKey.
    /// </summary>
    public static class MCBixbyMgr
    {
        private static Tizen.Bixby.Bixby sBixby;
        private static bool isBixbyInit = false;
        public static void Initialize()
        {
            MCLogger.E("Bixby Initialize");

            // Guards against registering the handlers twice. Repeated calls only log.
            if (!isBixbyInit)
            {
                MCLogger.E("Bixby Initialize start");

                sBixby = Tizen.Bixby.Bixby.Instance;

                // The dictionary keys must match the action IDs the assistant sends. A key that
                // differs by spelling or case is never dispatched to its handler.
                sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.SetRepeat"] = setRepeat;
                sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.SetShuffle"] = setShuffle;
                sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.TrackPrevious"] = TrackPrevious;
                sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.TrackNext"] = TrackNext;
                sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.Restart"] = Restart;
                sBixby.ActionExecutionRequestedEventHandler["tvControl.ChangeUSB"] = changeUSB;
                sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = CloseMycontent;

                // The application state is answered with a fixed SUCCESS value, whatever the
                // player is doing.
                sBixby.ApplicationStateRequestedEventHandler = stateRequest;

                isBixbyInit = true;
            }


            MCLogger.E("Bixby Initialize end");

        }

        /// <summary>
        /// Sets the state on the event args and also completes the request with the same key, so
        /// both carry the same value.
        /// </summary>
        private static void stateRequest(object sender, Tizen.Bixby.StateRequestEventArgs e)
        {
            MCLogger.E("Mycontent StateRequest!");
            string ret = "SUCCESS";
            e.ApplicationState = ret;

            int key = e.AppStateHandlerKey;
            string applicationState = ret;
            MCLogger.E($"Mycontent StateRequest key = [{key}], applicationState = [{applicationState}]");
            sBixby.CompleteApplicationStateRequestHandler(key, applicationState);
            MCLogger.E($"Mycontent StateRequest end ...!");
        }

        /// <summary>
        /// Builds the reply text, for example {"result_code":"SUCCESS","description":"SUCCESS
        /// X","user_response":{"responseSID":"X"}}. The description is the SID with a "SUCCESS "
        /// prefix.
        /// </summary>
        private static string makeResponse(string result, string description, string response)
        {
            JsonObject jo = new JsonObject();
            jo["result_code"] = result;
            jo["description"] = description;
            // user_response must exist as an object before responseSID can be set on it.
            jo["user_response"] = new JsonObject();
            jo["user_response"]["responseSID"] = response;

            MCLogger.E("Mycontent Music response: " + jo.ToString());
            return jo.ToString();
        }


        private static void setRepeat(object sender, Tizen.Bixby.ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent Music SetRepeat!");
            // Returns before CompleteExecutionRequestHandler is called, so no reply is sent for
            // this request.
            if(null == e || null == e.Parameters)
            {
                MCLogger.E("Mycontent Music e == null || e.Parameters == null");
                return;
            }

            string mode = e.Parameters.GetItem<string>("mode");
            // These stay empty when "mode" is missing or empty. The reply is then still SUCCESS,
            // with an empty description and an empty responseSID.
            string playmode = "";
            string description = "";
            string sID = "";
            if (!string.IsNullOrEmpty(mode))
            {
                if (mode.Equals("one"))
                {
                    // The playmode event fires only when the requested mode differs from the
                    // stored one. A repeat of the current mode only picks the AlreadySet_Y spoken
                    // response.
                    if(MPConfigModel.GetInstance().RepeatMode != "one")
                    {
                        playmode = "RepeatOne";
                        description = "SUCCESS MediaControl_TV_28_1_RepeatAsongCurretlyPlaying_Function_AlreadySet_N";
                        sID = "MediaControl_TV_28_1_RepeatAsongCurretlyPlaying_Function_AlreadySet_N";
                        MCLogger.E("Mycontent Music SetRepeat playmode: " + playmode);
                        EventMediator.Trigger("BixbyUpdatePlaymode", playmode);
                    }
                    else
                    {
                        description = "SUCCESS MediaControl_TV_28_6_RepeatAsongCurretlyPlaying_Function_AlreadySet_Y";
                        sID = "MediaControl_TV_28_6_RepeatAsongCurretlyPlaying_Function_AlreadySet_Y";
                    }
                }
                else if (mode.Equals("all"))
                {
                    if (MPConfigModel.GetInstance().RepeatMode != "all")
                    {
                        playmode = "RepeatAll";
                        description = "SUCCESS MediaControl_TV_29_1_RepeatAll_Function_AlreadySet_N";
                        sID = "MediaControl_TV_29_1_RepeatAll_Function_AlreadySet_N";
                        MCLogger.E("Mycontent Music SetRepeat playmode: " + playmode);
                        EventMediator.Trigger("BixbyUpdatePlaymode", playmode);
                    }
                    else
                    {
                        description = "SUCCESS MediaControl_TV_29_7_RepeatAll_Function_AlreadySet_Y";
                        sID = "MediaControl_TV_29_7_RepeatAll_Function_AlreadySet_Y";
                    }
                }
                else if (mode.Equals("off"))
                {
                    if (MPConfigModel.GetInstance().RepeatMode != "off")
                    {
                        playmode = "RepeatOff";
                        description = "SUCCESS MediaControl_TV_30_1_TurnOffRepeatPlay_Function_AlreadySet_N";
                        sID = "MediaControl_TV_30_1_TurnOffRepeatPlay_Function_AlreadySet_N";
                        MCLogger.E("Mycontent Music SetRepeat playmode: " + playmode);
                        EventMediator.Trigger("BixbyUpdatePlaymode", playmode);
                    }
                    else
                    {
                        description = "SUCCESS MediaControl_TV_30_8_TurnOffRepeatPlay_Function_AlreadySet_Y";
                        sID = "MediaControl_TV_30_8_TurnOffRepeatPlay_Function_AlreadySet_Y";
                    }
                }
                else
                {
                    // An unrecognised mode is still answered with result_code SUCCESS. Only the
                    // Support_N response code tells the assistant it was not applied.
                    MCLogger.E("Mycontent Music SetRepeat not valid!");
                    description = "SUCCESS MediaControl_TV_30_7_TurnOffRepeatPlay_Function_Support_N";
                    sID = "MediaControl_TV_30_7_TurnOffRepeatPlay_Function_Support_N";
                }
            }

            // Every branch that gets this far replies SUCCESS. The outcome is carried by
            // description and responseSID.
            string response = makeResponse("SUCCESS", description, sID);
            // The same text is stored on the args and passed to the completion call.
            e.Response = response;
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response);
        }

        private static void setShuffle(object sender, Tizen.Bixby.ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent Music SetShuffle!");
            if (null == e || null == e.Parameters)
            {
                MCLogger.E("Mycontent Music e == null || e.Parameters == null");
                return;
            }

            string toggle = e.Parameters.GetItem<string>("toggle");
            string playmode = "";
            string description = "";
            string sID = "";
            if (!string.IsNullOrEmpty(toggle)) {
                if(toggle.Equals("on"))
                {
                    // ShuffleMode is compared as the text "false" or "true", not as a bool. Any
                    // other stored value lands in the AlreadySet_Y branch, so no event is
                    // triggered and the reply says shuffle is already on.
                    if(MPConfigModel.GetInstance().ShuffleMode == "false")
                    {
                        playmode = "ShuffleOn";
                        description = "SUCCESS MediaControl_TV_14_1_TurnOnShuffle_Function_AlreadySet_N";
                        sID = "MediaControl_TV_14_1_TurnOnShuffle_Function_AlreadySet_N";
                        MCLogger.E("Mycontent Music SetShuffle playmode: " + playmode);
                        EventMediator.Trigger("BixbyUpdatePlaymode", playmode);
                    }
                    else
                    {
                        description = "SUCCESS MediaControl_TV_14_4_TurnOnShuffle_Function_AlreadySet_Y";
                        sID = "MediaControl_TV_14_4_TurnOnShuffle_Function_AlreadySet_Y";
                    }
                }
                else if (toggle.Equals("off"))
                {
                    // Mirrors the "on" branch: only the exact text "true" counts as on, so any
                    // other value is reported as already off.
                    if (MPConfigModel.GetInstance().ShuffleMode == "true")
                    {
                        playmode = "ShuffleOff";
                        description = "SUCCESS MediaControl_TV_15_5_TurnOffShuffle_Function_AlreadySet_N";
                        sID = "MediaControl_TV_15_5_TurnOffShuffle_Function_AlreadySet_N";
                        MCLogger.E("Mycontent Music SetShuffle playmode: " + playmode);
                        EventMediator.Trigger("BixbyUpdatePlaymode", playmode);
                    }
                    else
                    {
                        description = "SUCCESS MediaControl_TV_15_6_TurnOffShuffle_Function_AlreadySet_Y";
                        sID = "MediaControl_TV_15_6_TurnOffShuffle_Function_AlreadySet_Y";
                    }
                }
                else
                {
                    // Like repeat, an unrecognised toggle value still returns SUCCESS, with the
                    // Support_N response code.
                    MCLogger.E("Mycontent Music SetShuffle not valid!");
                    description = "SUCCESS MediaControl_TV_15_4_TurnOffShuffle_Function_Support_N";
                    sID = "MediaControl_TV_15_4_TurnOffShuffle_Function_Support_N";
                }
            }

            string response = makeResponse("SUCCESS", description, sID);
            e.Response = response;
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response);
        }

        /// <summary>
        /// Has no parameters, so there is no null check. It always reports SUCCESS once the event
        /// has been triggered, whatever the player then does.
        /// </summary>
        private static void TrackNext(object sender, Tizen.Bixby.ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent TrackNext!");

            EventMediator.Trigger("BixbyUpdatePlaymode", "PlayNext");

            JsonObject jo = new JsonObject();
            jo["result_code"] = "SUCCESS";

            MCLogger.E("Mycontent TrackNext response: " + jo.ToString());

            e.Response = jo.ToString();
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jo.ToString());
        }

        private static void TrackPrevious(object sender, Tizen.Bixby.ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent TrackPrevious!");

            EventMediator.Trigger("BixbyUpdatePlaymode", "PlayPrevious");

            JsonObject jo = new JsonObject();
            jo["result_code"] = "SUCCESS";

            MCLogger.E("Mycontent TrackPrevious response: " + jo.ToString());

            e.Response = jo.ToString();
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jo.ToString());
        }

        private static void Restart(object sender, Tizen.Bixby.ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent Restart!");

            EventMediator.Trigger("BixbyUpdatePlaymode", "Restart");

            JsonObject jo = new JsonObject();
            jo["result_code"] = "SUCCESS";

            MCLogger.E("Mycontent Restart response: " + jo.ToString());

            e.Response = jo.ToString();
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jo.ToString());
        }

        private static void changeUSB(object sender, Tizen.Bixby.ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent changeUSB!");
            if (null == e || null == e.Parameters)
            {
                MCLogger.E("Mycontent Music e == null || e.Parameters == null");
                return;
            }
            // The key is passed unchecked to SourceList. If it is null or unknown, the result
            // depends on GetUsbData.
            string key = e.Parameters.GetItem<string>("uniqueKey");
            MCLogger.E("Mycontent changeUSB key = " + key);
            USBData usbData;
            // usbData is read right after this call for logging and for the event payload, so the
            // out value must be filled in before use.
            SourceList.SourceList.GetUsbData(key, out usbData);
            MCLogger.E("Mycontent changeUSB devicePath = " + usbData.devicePath + " devicetype = " + usbData.deviceType);
            // The USB data is handed to the player through the event. The reply is sent without
            // waiting for the switch to happen.
            EventMediator.Trigger("BixbyChangeUsb", usbData);

            JsonObject jo = new JsonObject();
            jo["result_code"] = "SUCCESS";

            MCLogger.E("Mycontent changeUSB response: " + jo.ToString());

            e.Response = jo.ToString();
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jo.ToString());
        }



        private static void CloseMycontent(object sender, Tizen.Bixby.ActionRequestEventArgs e)
        {
            MCLogger.E("Mycontent CloseMycontent!");

            // Triggers the exit before replying, so the reply is built while the exit request is
            // already queued.
            EventMediator.Trigger("ExitMycontentsProcess", null);

            JsonObject jo = new JsonObject();
            jo["result_code"] = "SUCCESS";

            MCLogger.E("Mycontent changeUSB response: " + jo.ToString());

            e.Response = jo.ToString();
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, jo.ToString());
        }

        /// <summary>
        /// Clears the registered handlers and releases the assistant instance. Initialize must have
        /// run first, since sBixby is dereferenced here without a check.
        /// </summary>
        public static void OnTerminate()
        {
            MCLogger.E("Bixby  OnTerminate");

            sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.SetRepeat"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.SetShuffle"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.TrackPrevious"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.Restart"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvMediaControl.changeUSB"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = null;
            sBixby.ApplicationStateRequestedEventHandler = null;

            // Must come after the handlers are cleared, because sBixby is used for that.
            sBixby.Dispose();
        }
    }
}
