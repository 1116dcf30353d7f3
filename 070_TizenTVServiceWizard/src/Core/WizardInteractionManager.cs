/*
 * Forwards wizard launch requests and wizard page and loading events to the native wizard app
 * org.tizen.wizard. The RequestLaunch overload that takes app-control arguments copies the
 * non-empty extra data, adds launcher=wizard and launches the app. If that app is still running
 * and the memory/wizard/wizard_exit key reads "Start", it stores the request and subscribes to
 * that key instead, and ExitStatusChanged replays the request once the key reads empty. The other
 * methods send named messages through WizardMessageConnectionStub, and only the finish-loading
 * message is retried.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Wizard.Core.Utils;
using Tizen.TV.System;

namespace Tizen.TV.Service.Wizard.Core
{
    internal sealed class WizardInteractionManager : Singleton<WizardInteractionManager>
    {
        /// <summary>
        /// Request parked while a previous wizard session shuts down; a later deferred request
        /// overwrites it, so only the latest one is replayed.
        /// </summary>
        private AppControlReceivedEventArgs? appControlReceivedEventArgs = null;

        public void RequestLaunch(AppControlReceivedEventArgs e)
        {
            FSLogger.Error("RequestLaunch native Wizard");
            // Without an app control or its extra data there is nothing to forward, so the request
            // is dropped.
            if (e.ReceivedAppControl == null || e.ReceivedAppControl.ExtraData == null)
            {
                FSLogger.Error("AppControl is null");
                return;
            }

            // A running wizard whose exit key holds any value other than "Start" does not defer
            // the launch; it goes straight to the launch below.
            if (ApplicationManager.IsRunning("org.tizen.wizard"))
            {
                string wizardExitStats = Vconf.GetString("memory/wizard/wizard_exit");
                if (wizardExitStats == "Start")
                {
                    FSLogger.Error("Wizard app is shutting down the previous setup.");
                    this.appControlReceivedEventArgs = e;
                    // Nothing is launched now; the launch happens from ExitStatusChanged when the
                    // key changes.
                    Vconf.NotifyKeyChanged("memory/wizard/wizard_exit", ExitStatusChanged, IntPtr.Zero);
                    return;
                }
            }

            Dictionary<string, string> extraData = new Dictionary<string, string>();
            var keys = e.ReceivedAppControl.ExtraData.GetKeys();
            foreach (string key in keys)
            {
                string value = e.ReceivedAppControl.ExtraData.Get<string>(key);
                // Null or empty values are skipped, so those keys never reach the wizard.
                if (string.IsNullOrEmpty(value) == false)
                {
                    FSLogger.Info("key:" + key + ", value:" + value);
                    extraData.Add(key, value);
                }
            }
            // If the incoming data already has a "launcher" key, Dictionary.Add throws
            // ArgumentException here.
            extraData.Add("launcher", "wizard");

            WizardLauncherUtil.LaunchApp("org.tizen.wizard", extraData);
        }

        private void ExitStatusChanged(IntPtr node, IntPtr userData)
        {
            string wizardExitStats = Vconf.GetString("memory/wizard/wizard_exit");
            // Only an empty string counts as ready; any other value keeps waiting for the next
            // change.
            if (wizardExitStats == "" && this.appControlReceivedEventArgs != null)
            {
                FSLogger.Error("Wizard app is Ready");
                // Unsubscribes before replaying, because the replay goes through the same checks
                // and may subscribe again.
                Vconf.IgnoreKeyChanged("memory/wizard/wizard_exit", ExitStatusChanged);
                RequestLaunch(this.appControlReceivedEventArgs);
            }
        }

        public void RequestLaunch()
        {
            FSLogger.Info("RequestLaunch Native Wizard");
            // The parameterless overload takes the launch type from the shared WizardContext
            // instead of incoming app-control data.
            Dictionary<string, string> extraData = new Dictionary<string, string>() { { "launcher", "wizard" }, { "type", Singleton<WizardContext>.GetInstance().WizardTypeStr } };
            WizardLauncherUtil.LaunchApp("org.tizen.wizard", extraData);
        }

        public void NotifyPageChange(string curPageName, string prevPageName, PageMovingDirections direction)
        {
            FSLogger.Info($"pagename:{curPageName}, direction:{direction}");

            // A direction outside these four sends nothing.
            if (direction == PageMovingDirections.Next)
                WizardMessageConnectionStub.GetInstance().SendMessage("notifyNextPage", curPageName, prevPageName);
            else if (direction == PageMovingDirections.Previous)
                WizardMessageConnectionStub.GetInstance().SendMessage("notifyPrevPage", curPageName, prevPageName);
            else if (direction == PageMovingDirections.Jump)
                WizardMessageConnectionStub.GetInstance().SendMessage("notifyJumpPage", curPageName, prevPageName);
            else if (direction == PageMovingDirections.Start)
                WizardMessageConnectionStub.GetInstance().SendMessage("notifyStartPage", curPageName, prevPageName);
        }

        /// <summary>
        /// Runs on a thread pool thread and does nothing unless the native side is supported. It
        /// makes one send and then up to 10 retries 500 ms apart, so at most 11 attempts and about
        /// 5 s of sleeping. After the last failure it gives up without reporting.
        /// </summary>
        public async void NofityFinishLoading(string data)
        {
            await global::System.Threading.Tasks.Task.Run(async () =>
            {
                FSLogger.Info("data:" + data);
                if (Singleton<WizardContext>.GetInstance().NativeSupported)
                {
                    if (WizardMessageConnectionStub.GetInstance().SendMessage("finishLoading", data) == false)
                    {
                        int retryCnt = 0;
                        const int maxRetryCnt = 10;
                        while (retryCnt < maxRetryCnt)
                        {
                            if (WizardMessageConnectionStub.GetInstance().SendMessage("finishLoading", data))
                                break;
                            FSLogger.Info("remote port not ready.");
                            global::System.Threading.Thread.Sleep(500);
                            retryCnt++;
                        }
                    }
                }
            });
        }

        public void NofityFinishRestruct(string data)
        {
            FSLogger.Info("data:" + data);
            WizardMessageConnectionStub.GetInstance().SendMessage("finishRestruct", data);
        }

        public void RequestRestructList(string data)
        {
            FSLogger.Info("data:" + data);
            WizardMessageConnectionStub.GetInstance().SendMessage("restructList", data);
        }

        public void RequestExit()
        {
            // The exit message carries an empty payload.
            WizardMessageConnectionStub.GetInstance().SendMessage("exitApp", "");
        }

        public void SendSkipIndex(string data)
        {
            FSLogger.Info("data:" + data);
            WizardMessageConnectionStub.GetInstance().SendMessage("requestMobileSkipIndex", data);
        }
    }
}
