/*
 * Hosts the service: OnCreate captures the main-thread synchronization context and starts the
 * background command runner. An app control whose extra data has mode "Initialize" queues an
 * InitializeCommand for that runner. Other modes, and app controls without extra data, queue
 * nothing.
 */
using System.Threading;

using Tizen;
using Tizen.Applications;
using ReflectionEliminatorManager;

namespace ReflectionEliminatorService
{
    class App : ServiceApplication
    {
        private CommandMgr commandMgr = new CommandMgr();
        internal static SynchronizationContext mainSyncContext;

        protected override void OnCreate()
        {
            base.OnCreate();
            // Must be set before the runner starts, because CommandMgr posts the application exit
            // through this context once it goes idle.
            mainSyncContext = SynchronizationContext.Current;

            commandMgr.StartCommandRunner();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            if (e.ReceivedAppControl != null && e.ReceivedAppControl.ExtraData != null)
            {
                string mode;
                if (e.ReceivedAppControl.ExtraData.TryGet("mode", out mode))
                {
                    if (mode == "Initialize")
                    {
                        commandMgr.SetCommand(CommandFactory.CreateCommand("Initialize", null));
                    }
                }
            }

            base.OnAppControlReceived(e);
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            var app = new App();
            app.Run(args);
        }
    }
}
