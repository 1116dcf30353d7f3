/*
 * Queues commands and runs them one at a time on a background task that polls once a second. After
 * ten idle polls in a row it posts an application exit to the main thread.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tizen;

namespace ReflectionEliminatorService
{
    class CommandMgr
    {
        private Queue<ICommand> Commands = new Queue<ICommand>();

        public void SetCommand(ICommand cmd)
        {
            Commands.Enqueue(cmd);
        }

        public void StartCommandRunner()
        {
            Task.Run(() => CommandRunner());
        }

        private void CommandRunner()
        {
            int count = 0;
            while (true)
            {
                Thread.Sleep(1000);
                Tizen.Log.Info(ComData.LogTag, string.Format("Command Runner - {0}", count.ToString()));

                count++;

                if (Commands.Count > 0)
                {
                    count = 0;
                    ICommand command = Commands.Dequeue();
                    command.Execute();
                }

                // count is reset to 0 whenever a command runs. With an empty queue it reaches 10
                // after the tenth one-second sleep, so exit follows about ten idle seconds after
                // the last command.
                if(count > 9)
                {
                    Tizen.Log.Info(ComData.LogTag, "Timeout!");
                    App.mainSyncContext.Post((o) => { Tizen.Applications.Application.Current.Exit(); }, null);
                    return;
                }
            }
        }
    }
}
