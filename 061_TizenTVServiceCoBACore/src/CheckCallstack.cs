/*
 * Registers itself as a logger and as a deadlock watchdog handler. In develop mode it turns
 * CHECK-level log lines into debug toast popups carrying the stack trace.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class CheckCallstack : FSLogger.ILogger, IWatchdogHandler
    {
        public CheckCallstack()
        {
            FSLogger.RegisterLogger(this);
            CheckDeadlock.SetWatchdogEvent(this, 4);
        }
        ~CheckCallstack()
        {
            FSLogger.UnregisterLogger(this);
        }

        public void OnDeadlock()
        {
            using (CheckTime check = new CheckTime("OnDeadlock"))
            {
                if (FSSystemProperty.IsDevelopMode == true)
                {
                }
            }
        }

        public void Print(LogLevel level, string tag, string message, string member, string file, int line, int threadId, long time)
        {
            if (level != LogLevel.CHECK)
                return;

            if (false == FSSystemProperty.IsDevelopMode)
                return;

            // Time and thread id are right-aligned to width 10, so time 123 prints as 'NS
            // 123'.
            string log = string.Format("NS{0, 10}, T{1, 10} {2} {3} {4}", time, threadId, level.ToString(), message, FSLogger.StackTrace);
            // The popup is raised through FSEventManager.Send, with log passed as the data the
            // lambda receives.
            FSEventManager.Send<string>(data => BPIFactory.GetInstance().ShowToastDebugPopup(new ToastPopup(data)), log);
        }
    }
}
