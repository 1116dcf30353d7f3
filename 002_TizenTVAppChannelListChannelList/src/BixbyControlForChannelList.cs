/*
 * Connects Bixby voice actions to the channel list. It registers one shared callback for the open
 * and close action IDs, maps each ID to a command object, and routes every request to the command
 * named by the request's actionId parameter. Commands report their outcome as a BixbyResponse,
 * which BixbySendResponseImpl turns into a JSON result completed with that response's key. Some
 * requests are completed with the failure JSON from MakeFailureJson: those with no actionId, those
 * with an actionId that has no command, and any action other than open while the module is not
 * initialised.
 */
using System.Text.Json.Nodes;
using Tizen.TV.App.ChannelList.Common;
using Tizen.Bixby;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    public class BixbyControlForChannelList : BixbyControl
    {
        const string BIXBY_ACTION_ID_OPEN = "tvLauncher.Open";
        const string BIXBY_ACTION_ID_CLOSE = "tvLauncher.Close";

        /// <summary>
        /// Maps the response status to a result. Success yields an object with result_code SUCCESS,
        /// plus a description property only when the description is non-empty. NotExistsFavChList
        /// yields result_code NOT_EXISTS_FAV_CH_LIST. Any other status falls back to the failure
        /// JSON.
        /// </summary>
        protected override void BixbySendResponseImpl(object eventData, object userData) {
            if (bixby == null) {
                Logger.Error("bixby: bixby is not initialized");
                return;
            }
            Logger.Debug("bixby:");
            if (eventData is BixbyResponse data)
            {
                Logger.Debug($"bixby: response status: {data.status} ");
                if (data.status == BixbyResponseStatus.Success)
                {
                    JsonObject response = new JsonObject();
                    response.Add("result_code", "SUCCESS");
                    if (!string.IsNullOrEmpty(data.description))
                    {
                        response.Add("description", data.description);
                    }
                    Logger.Debug("bixby: response: SUCCESS ");
                    bixby.CompleteExecutionRequestHandler(data.responseKey, response.ToString());
                }
                else if (data.status == BixbyResponseStatus.NotExistsFavChList)
                {
                    Logger.Debug("bixby: BixbyResponseStatus.NotExistsFavChList");
                    JsonObject response = new JsonObject();
                    response.Add("result_code", "NOT_EXISTS_FAV_CH_LIST");
                    Logger.Debug("bixby: response: NOT_EXISTS_FAV_CH_LIST");
                    bixby.CompleteExecutionRequestHandler(data.responseKey, response.ToString());
                }
                else
                {
                    Logger.Debug("bixby: response: FAILURE");
                    bixby.CompleteExecutionRequestHandler(data.responseKey, MakeFailureJson());
                }
            }
            else
            {
                Logger.Error("bixby: Unexpected event data type");
            }
        }
        protected override void AddActionsExecutionsEvents()
        {
            Logger.Debug("bixby:");

            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_OPEN, new BixbyOpenCommand());
            AddActionExecutionRequestedEventHandler(BIXBY_ACTION_ID_CLOSE, new BixbyCloseCommand());
        }

        /// <summary>
        /// Does nothing when bixby is null, so an action registered before the client exists gets
        /// neither a callback nor a command.
        /// </summary>
        protected void AddActionExecutionRequestedEventHandler(string action, BixbyCommandBase commnad) {
            Logger.Debug("bixby: action: " + action);

            if (bixby == null) {
                Logger.Error("bixby is not initialized");
                return;
            }
            else {
                // Every action key points at the same callback, which dispatches on the actionId
                // parameter rather than on the key that fired.
                this.bixby.ActionExecutionRequestedEventHandler[action] = this.BixbyActionsCallback;
                this.commandList.Add(action, commnad);
            }
        }

        void BixbyActionsCallback(object sender, Tizen.Bixby.ActionRequestEventArgs e) {
            Logger.Error($"bixby: {sender}[{e.ActionHandlerKey}]]");
            BixbyUtils.PrintArgs(e);

            string actionId = BixbyUtils.GetBixbyParam(e, "actionId");
            if (string.IsNullOrEmpty(actionId)) {
                // There are no bixby API calls - respond with failure
                ResponseWithFailure(e);
                return;
            }
            Logger.Error("bixby: OnEvent : actionId: " + actionId);
            // Before init only the open action gets through; close or anything else is failed at
            // once.
            if (!init) {
                Logger.Error("bixby: Bixby Module is not init");
                if (actionId != BIXBY_ACTION_ID_OPEN) {
                    // App is not running - respond with failure
                    ResponseWithFailure(e);
                    return;
                }
            }

            if (commandList.ContainsKey(actionId)) {
                Logger.Debug("bixby: Execute " + actionId);
                commandList[actionId].Execute(e);
            }
            else 
                ResponseWithFailure(e);
        }

        void ResponseWithFailure(Tizen.Bixby.ActionRequestEventArgs e)
        {
            string failure = MakeFailureJson();
            // A null failure string means no reply is sent at all; bixby may also be null here,
            // hence the null-conditional call.
            if (failure != null)
            {
                Logger.Error("bixby: response with failure: " + failure);
                bixby?.CompleteExecutionRequestHandler(e.ActionHandlerKey, failure);
            }
        }
    }
}
