/*
 * Registers a fixed set of command names with the shared ServiceManager and routes each incoming
 * command to a page-control listener. The commands come from pages and FLUX. The constructor
 * registers every name in commandList and keeps the returned handles, and the finalizer
 * unregisters them. Initialize must supply the listener; until then, every command is logged and
 * ignored. Commands without arguments call the listener directly. The others read a JSON string
 * from the "param" entry through GetSendMessage, then take one or more fields out of it before
 * calling the listener.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// This class implements from IHandleService.
    /// Handling custom commands from pages and FLUX to call native functions
    /// </summary>
    internal class WizardCommandManager : Singleton<WizardCommandManager>, IHandleService
    {
        /// <summary>
        /// Description text passed with every registration. It states that the payload arrives
        /// under the key "param" as JSON from the page.
        /// </summary>
        private static readonly string DOXYGEN = "key:param, Value: json from page";

        //Use the ":" with no space because key value in ServiceManager has the ":"
        private static readonly string[] commandList = {
            "go_to_next_page",
            "go_to_prev_page",
            "go_to_start_page",
            "go_to_specific_page",
            "exit_app",
            "restruct_ordered_page",
            "control_object",
            "control_bgm",
            "send_kpi",
            "send_message_to_mobile",
            "set_pause_exit_status",
            "reload_activity"
        };

        /// <summary>
        /// Holds the handle returned by RegisterCommand for each command, at the same index as its
        /// name in commandList. The finalizer passes these handles back to UnregisterCommand.
        /// </summary>
        private object[] commandObject = new object[commandList.Length];
        /// <summary>
        /// Stays null until Initialize is called. Every dispatch uses ?. so commands that arrive
        /// earlier do nothing.
        /// </summary>
        private IWizardPageControlListener listener = null;

        public WizardCommandManager()
        {
            //Regist Command Handlers    
            for (int i = 0; i < commandList.Length; i++)
            {
                // This object is passed as the IHandleService, so ServiceManager calls OnCommand
                // for every registered name.
                commandObject[i] = ServiceManager.GetInstance().RegisterCommand(commandList[i], DOXYGEN, (IHandleService)this);
            }
        }

        ~WizardCommandManager()
        {
            // Skips null slots, so only commands whose registration returned a handle are
            // unregistered.
            foreach (var obj in commandObject)
            {
                if (obj != null)
                {
                    ServiceManager.GetInstance().UnregisterCommand(obj);
                }
            }
        }
        /// <summary>
        /// Initializes this class, called in wizard controller.
        /// </summary>
        /// <param name="controllistener">A wizard controller object of type IWizardPageControlListener</param>
        public void Initialize(IWizardPageControlListener controllistener)
        {
            // Replacing the listener later redirects all further commands. No command is queued
            // for a listener that arrives late.
            listener = controllistener;
        }

        /////////////////////////////////////////IHandleService Method Begin//////////////////////////////////////
        /// <summary>
        /// Implemented from IHandleService.
        /// An exposed method called when a custom command sent from page or FLUX.
        /// </summary>
        /// <param name="command">Command text from pages and FLUX</param>
        /// <param name="values">Dictionary with param key and custom value from pages.</param>
        /// <param name="callback">Delegate to be used when the response data is delivered.</param>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Info("Command : " + command);
            try
            {
                // The case labels match the strings in commandList. A registered name with no case
                // would only reach the default branch and be logged.
                switch (command)
                {
                    case "go_to_next_page":
                        listener?.GotoNextPage();
                        break;
                    case "go_to_prev_page":
                        listener?.GotoPrevPage();
                        break;
                    case "go_to_start_page":
                        listener?.GotoStartPage();
                        break;
                    case "go_to_specific_page":
                        // Payload commands follow one pattern. For example, values {"param":
                        // "{\"targetPageName\":\"Setup\"}"} is parsed and calls
                        // GotoSpecificPage("Setup"). If a field is missing, the JObject indexer
                        // gives null, ToString throws, and the outer catch logs it without calling
                        // the listener.
                        JObject goToSpecificPageJson = new JObject();
                        // On failure the method returns before break. The reason has already been
                        // logged inside GetSendMessage.
                        if (!GetSendMessage(values, ref goToSpecificPageJson)) {
                            FSLogger.Error("getting message returns error");
                            return;
                        }

                        if(goToSpecificPageJson != null)
                            listener?.GotoSpecificPage(goToSpecificPageJson["targetPageName"].ToString());                    
                        break;
                    case "exit_app":
                        listener?.ExitApp();
                        break;
                    case "restruct_ordered_page":
                        listener?.RestructOrderedPage();
                        break;
                    case "control_object":
                        JObject controlObjectJson = new JObject();
                        if (!GetSendMessage(values, ref controlObjectJson)) {
                            FSLogger.Error("getting message returns error");
                            return;
                        }

                        // The "obj" and "control" fields are converted with ToObject into the
                        // Components and ComponentControls types. A value that cannot be converted
                        // throws and is logged by the outer catch.
                        if(controlObjectJson != null)
                            listener?.ControlObject(controlObjectJson["obj"].ToObject<Components>(),
                                                    controlObjectJson["control"].ToObject<ComponentControls>(),
                                                    controlObjectJson["custom"].ToString());

                        
                        break;
                    case "control_bgm":
                        JObject controlBGMJson = new JObject();
                        if (!GetSendMessage(values, ref controlBGMJson)) {
                            FSLogger.Error("getting message returns error");
                            return;
                        }

                        // The control value is converted to BGMControls before the listener
                        // handles it.
                        if(controlBGMJson != null)
                            listener?.ControlBGM(controlBGMJson["control"].ToObject<BGMControls>());                        
                        
                        break;

                    case "send_kpi":
                        JObject sendKPIJson = new JObject();
                        if (!GetSendMessage(values, ref sendKPIJson)) {
                            FSLogger.Error("getting message returns error");
                            return;
                        }

                        if(sendKPIJson != null)
                            listener?.SendKPILog(sendKPIJson["message"].ToString());
                        
                        break;
                    case "send_message_to_mobile":
                        {                            
                            // The braces give this case its own scope. The parse-and-dispatch
                            // steps are the same as in the other payload cases.
                            JObject sendMessageToMobileJson = new JObject();
                            if (!GetSendMessage(values, ref sendMessageToMobileJson)) {
                                FSLogger.Error("getting message returns error");
                                return;
                            }

                            if(sendMessageToMobileJson != null)
                                listener?.SendMessageToMobile(sendMessageToMobileJson["message"].ToString());
                        }
                        break;
                    case "set_pause_exit_status":
                        JObject setPauseExitJson = new JObject();
                        if (!GetSendMessage(values, ref setPauseExitJson)) {
                            FSLogger.Error("getting message returns error");
                            return;
                        }

                        // The "status" field must convert to PauseTerminationTypes, or the
                        // exception is logged and no status is set.
                        if(setPauseExitJson != null)
                            listener?.SetPauseExitStatus(setPauseExitJson["status"].ToObject<PauseTerminationTypes>());
                        
                        break;
                    case "reload_activity":
                        JObject reloadJson = new JObject();
                        if (!GetSendMessage(values, ref reloadJson)) {
                            FSLogger.Error("getting message returns error");
                            return;
                        }

                        // The "packageid" field is passed on as text to ReloadActivity.
                        if (reloadJson != null)
                            listener?.ReloadActivity(reloadJson["packageid"].ToString());                        
                        
                        break;
                    default:
                        FSLogger.Error("Unknown Command:" + command);
                        break;
                }
            }
            catch (global::System.Exception err)
            {
                FSLogger.Error(err);
            }
        }
        /////////////////////////////////////////IHandleService Method End//////////////////////////////////////

        /// <summary>
        /// Make a joject from values of type Dictionary with param key from page js
        /// </summary>
        /// <param name="values">Dictionary with param key from OnCommand</param>
        /// <param name="jObject">Reference target variable as a new joject</param>
        private bool GetSendMessage(Dictionary<string, string> values, ref JObject jObject)
        {
            try
            {
                // A null or empty dictionary fails before any lookup. The caller's JObject is left
                // as it was.
                if (values == null || values.Count == 0)
                {
                    FSLogger.Error("Wrong values!!!");
                    return false;
                }
                bool ret;
                string param;
                // Only the "param" entry is read. Other keys in values are ignored.
                ret = values.TryGetValue("param", out param);
                if (!ret)
                {
                    FSLogger.Error("Failed TryGetValue");
                    return false;
                }
                // A null or malformed param string throws here, and the catch below turns that
                // into false. On success, the caller's JObject is replaced with the parsed one.
                jObject = JObject.Parse(param);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
            return true;
        }
    }

}
