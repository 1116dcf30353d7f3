/*
 * Connects the app to Bixby voice actions. Init registers handlers for the tvLauncher.Open and
 * tvLauncher.Close actions and for app-state queries, and creates a VoiceCtrlHandler. DeInit
 * removes those handlers and disposes the Bixby instance. Each action handler reads the "item"
 * parameter, opens or closes the matching view, and ends by passing SUCCESS or FAIL to
 * SendResponse with the request's handler key. The state query reports "noticenter" only while the
 * notification center is showing. On LFD products both Init and DeInit return at once, so none of
 * this is set up.
 */
using System;
using Com.Quavilor.TV.NotificationApp.Models;
using LitJson;
using Tizen.Bixby;
using Tizen.TV.Service.VoiceInteraction;

namespace Com.Quavilor.TV.NotificationApp.Voice
{
    public static class BixbyManager
    {
        /// <summary>
        /// Member names become the result_code string in SendResponse, so renaming a member changes
        /// the text Bixby receives.
        /// </summary>
        private enum Response
        {
            SUCCESS,
            FAIL
        }

        private const string notiCenter = "noticenter";
        private const string settings = "settings";

        private static Bixby bixby;
        private static VoiceCtrlHandler vcHandler;
        /// <summary>
        /// The delegates are held in static fields while they are registered, and DeInit clears
        /// them.
        /// </summary>
        private static EventHandler<StateRequestEventArgs> stateRequestedCallback;
        private static EventHandler<ActionRequestEventArgs> openRequestedCallback;
        private static EventHandler<ActionRequestEventArgs> closeRequestedCallback;


        /// <summary>
        /// Bixby registration and VoiceCtrlHandler creation sit in separate try blocks, so an
        /// exception in the first is logged and the handler is still created.
        /// </summary>
        public static void Init()
        {
            NotiLogger.Info($"begin");
            if (SystemConfig.CurrentProductType == SystemConfig.ProductType.LFD)
            {
                NotiLogger.Error($"Bixby NOT supported");
                return;
            }

            try
            {
                NotiLogger.Error("Init");
                bixby = Bixby.Instance;

                stateRequestedCallback = OnBixbyStateRequest;
                openRequestedCallback = OnOpenRequsted;
                closeRequestedCallback = OnCloseRequested;
                bixby.ActionExecutionRequestedEventHandler["tvLauncher.Open"] = openRequestedCallback;
                bixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = closeRequestedCallback;
                bixby.ApplicationStateRequestedEventHandler = stateRequestedCallback;
            }
            catch (Exception e)
            {
                NotiLogger.Error($"{e.ToString()}");
            }

            try
            {
                vcHandler = new VoiceCtrlHandler();
            }
            catch (Exception e)
            {
                NotiLogger.Error($"{e.ToString()}");
            }
            NotiLogger.Info($"end");
        }

        /// <summary>
        /// Needs Init to have run first, because it clears the handlers on the instance Init
        /// obtained before disposing that instance. Exceptions are logged, not thrown.
        /// </summary>
        public static void DeInit()
        {
            if (SystemConfig.CurrentProductType == SystemConfig.ProductType.LFD)
            {
                NotiLogger.Error($"Bixby NOT supported");
                return;
            }

            try
            {
                stateRequestedCallback = null;
                openRequestedCallback = null;
                closeRequestedCallback = null;
                bixby.ActionExecutionRequestedEventHandler["tvLauncher.Open"] = null;
                bixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = null;
                bixby.ApplicationStateRequestedEventHandler = null;
                bixby?.Dispose();
                bixby = null;
            }
            catch (Exception e)
            {
                NotiLogger.Error($"{e.ToString()}");
            }
        }

        /// <summary>
        /// Logs every action parameter as a key and value pair; null args or null parameters log
        /// nothing.
        /// </summary>
        private static void PrintArgs(ActionRequestEventArgs e)
        {
            if (e == null || e.Parameters == null)
                return;

            foreach (string key in e.Parameters.Keys)
            {
                NotiLogger.Error($"key : {key} value : {e.Parameters.GetItem(key)}");
            }
        }

        private static void OnBixbyStateRequest(object sender, StateRequestEventArgs e)
        {
            NotiLogger.Info("StateRequest");
            // Any other status reports a single space rather than an empty string.
            e.ApplicationState = AppStatus.CurrentStatus == AppStatus.Status.NotificationCenter ? notiCenter : " ";
        }

        private static void OnOpenRequsted(object o, ActionRequestEventArgs e)
        {
            NotiLogger.Error($"............................. ");
            PrintArgs(e);

            // Starts as SUCCESS, so an item other than noticenter or settings, or no item at all,
            // does nothing and still reports SUCCESS; only an exception turns it into FAIL.
            var result = Response.SUCCESS;
            try
            {
                switch (e.GetItemFromActionURI())
                {
                    case notiCenter:
                        NotificationApp.Instance.ShowNotificationCenter();
                        break;
                    case settings:
                        NotificationApp.Instance.ShowSettingPopup(null);
                        break;
                }
            }
            catch (Exception exception)
            {
                NotiLogger.Error($"{exception.ToString()}");
                result = Response.FAIL;
            }

            SendResponse(e.ActionHandlerKey, result);
        }

        private static void OnCloseRequested(object sender, ActionRequestEventArgs e)
        {
            NotiLogger.Error($"............................. ");
            PrintArgs(e);

            var result = Response.SUCCESS;
            try
            {
                // A null item, which means a missing parameter, falls to default, as does any
                // value other than settings.
                switch (e.GetItemFromActionURI())
                {
                    case settings:
                        if (ViewManager.Instance.SettingPopup != null)
                        {
                            ViewManager.Instance.SettingPopup.Destroy();
                        }
                        break;
                    // With a banner showing, only the banner is closed, after it is reported as
                    // hidden by the user when it has info; with no banner, all views are removed
                    // and AppStatus is asked to exit after 5.
                    default:
                        if (ViewManager.Instance.Banner != null)
                        {
                            if (ViewManager.Instance.Banner.info != null)
                            {
                                NotificationDataController.Instance.SendEvent(ViewManager.Instance.Banner.info, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByUser);
                            }
                            ViewManager.Instance.Banner.Destroy();
                        }
                        else
                        {
                            ViewManager.Instance.RemoveAll();
                            AppStatus.TryExitAfter(5);
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                NotiLogger.Error($"{exception.ToString()}");
                result = Response.FAIL;
            }

            SendResponse(e.ActionHandlerKey, result);
        }

        /// <summary>
        /// Builds a JSON object such as {"result_code":"SUCCESS"} and completes the pending request
        /// identified by actionHandlerKey; any exception here is caught and discarded.
        /// </summary>
        private static void SendResponse(int actionHandlerKey, Response response)
        {
            try
            {
                var jsonResult = new LitJson.JsonData();
                jsonResult["result_code"] = response.ToString();

                bixby.CompleteExecutionRequestHandler(actionHandlerKey, jsonResult.ToJson());
                NotiLogger.Info(jsonResult.ToJson());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Extension used by both action handlers: returns the "item" parameter, or null when the
        /// args, their parameters or that key are missing.
        /// </summary>
        private static string GetItemFromActionURI(this ActionRequestEventArgs e)
        {
            if (e == null || e.Parameters == null)
                return null;

            if (!e.Parameters.TryGetItem("item", out string value))
                return null;

            return value;
        }
    }
}
