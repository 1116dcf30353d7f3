/*
 * Application class that passes each lifecycle callback to a WizardManager after the matching FLUX
 * base handler runs. Its constructor registers a "terminate_wizard" command with the shared
 * ServiceManager, with itself as handler, so OnCommand receives that command and exits the app.
 * The finalizer unregisters that command using the stored handle.
 */
using System;
using System.Collections.Generic;
using FLUX = Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.TV.Service.Wizard;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Wizard
{
    class Wizard : FLUX.FluxApplication, IHandleService
    {
        /// <summary>
        /// Uses an opaque window. The manager is built here because every lifecycle override
        /// dereferences wizardMng.
        /// </summary>
        public Wizard() : base(NUIApplication.WindowMode.Opaque)
        {
            wizardMng = new WizardManager("com.quavilor.tv.wizard");
            commandObject = ServiceManager.GetInstance().RegisterCommand("terminate_wizard", "", this);
            Tizen.Log.Info("Wizard", "create manager");
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes this object, so the command stays
        /// registered until then.
        /// </summary>
        ~Wizard()
        {
            ServiceManager.GetInstance().UnregisterCommand(commandObject);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            wizardMng.OnCreate();
        }

        protected override void OnPreCreate()
        {
            base.OnPreCreate();
            wizardMng.OnPreCreate();
        }

        protected override void OnResume()
        {
            base.OnResume();
            wizardMng.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            wizardMng.OnPause();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs appControlArg)
        {
            FSLogger.Info("OnAppControlReceived");
            base.OnAppControlReceived(appControlArg);

            // launchParam stays null when the argument, its app control or its extra data is null,
            // or when there is no "mode" key. It is only logged, and the full argument goes to the
            // manager.
            string launchParam = null;
            AppControl receivedAppControl = appControlArg?.ReceivedAppControl;
            receivedAppControl?.ExtraData?.TryGet("mode", out launchParam);
            FSLogger.Info("OnAppControlReceived] launchParam: " + launchParam);
            wizardMng.OnAppControlReceived(appControlArg);
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            wizardMng.OnTerminate();
        }

        /// <summary>
        /// Any other command only logs an error. Exceptions from Exit or logging are caught and
        /// logged here, so they do not reach ServiceManager.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Info("Command : " + command);
            try
            {
                switch (command)
                {
                    case "terminate_wizard":
                        FSLogger.Error("Exit App");
                        Exit();
                        break;
                    default:
                        FSLogger.Error("Unknown Command:" + command);
                        break;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }

        private WizardManager wizardMng;
        /// <summary>
        /// Handle returned by RegisterCommand, kept so that the finalizer can unregister the
        /// command.
        /// </summary>
        private Object commandObject = null;
    }

}
